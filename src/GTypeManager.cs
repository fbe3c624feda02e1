/*
 * Maps enum names to GTypes through a table keyed by the CRC32B checksum of each name, built once
 * in the static constructor; an empty or unknown name gives eUnkown.
 */
using System.Collections.Generic;
using System;

public static class GTypeManager
{
	private static readonly Dictionary<int, GTypes> stringToEnum;

	static GTypeManager() {
		stringToEnum = new Dictionary<int, GTypes> ();

		Type type = typeof(GTypes);
		string[] values = Enum.GetNames (type);
		for (int index = 0; index < values.Length; index++) {
			GTypes dt = (GTypes)Enum.Parse (type, values [index]);
			// Add throws if two names share a checksum, which would fail the type's
			// initialization.
			stringToEnum.Add(CRC32B.Checksum(values[index]), dt);
		}
	}

    /// <summary>
    /// A string to enum.
    /// </summary>
    public static GTypes StringToEnum(string enumName) {
        if (string.IsNullOrEmpty (enumName)) {
            return GTypes.eUnkown;    
        }
        GTypes inst = GTypes.eUnkown;
        if (!stringToEnum.TryGetValue (CRC32B.Checksum (enumName), out inst)) {
            return GTypes.eUnkown;
        }
        return inst;
    }

	public static string EnumToString(GTypes gtype) {
		return gtype.ToString ();
	}
}
