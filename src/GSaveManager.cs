using UnityEngine;

/// <summary>
/// Currency and stamina have only private setters and Ready does nothing yet.
/// </summary>
public class GSaveManager : MonoBehaviour
{
	public long currency { get; private set; }
	public long stamina { get; private set; }



	public void Ready()
	{
	}
}
