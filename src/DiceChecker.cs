/*
 * Maps a die type to a checker that holds the die's face normals in local space and reports the
 * face pointing most upward. Create picks the checker, Dice.Ready binds it through Ready, and
 * WhichIsUp turns every normal into world space and keeps the one with the largest y component.
 * That normal's index plus one is the face value for most dice; the coin, D3, D90 and D100
 * checkers reshape it into their own ranges.
 */
using UnityEngine;

public abstract class DiceChecker
{
    public abstract Vector3[] sides { get; }
    public Dice dice { get; private set; }

    public static DiceChecker Create(GTypes diceType)
    {
        // Types without a case below leave this null, and Dice then treats the die as having no
        // checker.
        DiceChecker ret = null;

        switch (diceType)
        {
            case GTypes.eDiceCoin:
                ret = new D2Checker();
                break;

            case GTypes.eDiceD3:
                ret = new D3Checker();
                break;

            case GTypes.eDiceD4:
                ret = new D4Checker();
                break;

            case GTypes.eDiceD6:
                ret = new D6Checker();
                break;

            case GTypes.eDiceD8:
                ret = new D8Checker();
                break;

            case GTypes.eDiceD10:
                ret = new D10Checker();
                break;

            case GTypes.eDiceD12:
                ret = new D12Checker();
                break;

            case GTypes.eDiceD20:
                ret = new D20Checker();
                break;

            case GTypes.eDiceD90:
                ret = new D90Checker();
                break;

            case GTypes.eDiceD100:
                ret = new D100Checker();
                break;
        }

        return ret;
    }

    public virtual int WhichIsUp()
    {
        return WhichIsUp(sides);
    }

    public void Ready(Dice thatDice)
    {
        dice = thatDice;
    }

    public Vector3 randomSide()
    {
        // Integer Random.Range excludes the upper bound, so every index from 0 to Length minus 1
        // can be drawn and none falls outside the table.
        int index = Random.Range(0, sides.Length);
        return sides[index];
    }

    public Vector3 selectSide(int index)
    {
        return sides[index];
    }

    public virtual int WhichIsUp(Vector3[] sides)
    {
        // Starting at negative infinity means the first side is always taken, so any non-empty
        // table yields a value from 1 to its length; a tie keeps the earlier side because the
        // comparison is strict.
        float bestDot = float.NegativeInfinity;
        int upperSide = -1;

        for (int i = 0; i < sides.Length; ++i)
        {
            // TransformDirection applies the die's rotation but not its scale, so for these unit
            // normals the world y is how directly a face points up: 1 when straight up, 0 when
            // sideways.
            Vector3 worldDir = dice.transform.TransformDirection(sides[i]);
            if (worldDir.y > bestDot)
            {
                upperSide = i;
                bestDot = worldDir.y;
            }
        }

        // Converts the zero-based index to a one-based face value, so for a D6 the first entry,
        // Vector3.up, counts as 1 when it faces upward.
        return upperSide + 1;
    }
}

// D2 동전 던지기 (특별 처리)
public class D2Checker : DiceChecker
{
    /// <summary>
    /// Two opposite normals, one per coin face; unlike the other checkers the result is the raw
    /// index 0 or 1.
    /// </summary>
    public static readonly Vector3[] mySides = new Vector3[]{
        // 동전은 구분없음.
        Vector3.forward, Vector3.back
    };

    public override Vector3[] sides
    {
        get { return mySides; }
    }

    public override int WhichIsUp(Vector3[] thatSides)
    {
        float bestDot = float.NegativeInfinity;
        int upperSide = -1;

        for (int i = 0; i < thatSides.Length; ++i)
        {
            Vector3 worldDir = dice.transform.TransformDirection(thatSides[i]);
            if (worldDir.y > bestDot)
            {
                upperSide = i;
                bestDot = worldDir.y;
            }
        }

        // 투명벽에 끼어버린 것인가?
        if (bestDot <= 0.002f)
        {
            // When neither face points clearly up, with the best y at most 0.002 so the coin rests
            // nearly on its edge, the result is drawn at random as 0 or 1.
            return Random.Range(0, 2);
        }

        // Returned without the plus one used by the base class, so forward up gives 0 and back up
        // gives 1.
        return upperSide;
    }
}

// D3
public class D3Checker : DiceChecker
{
    /// <summary>
    /// Same six cube normals as the D6; only the parameterless WhichIsUp folds the result.
    /// </summary>
    public static readonly Vector3[] mySides = new Vector3[]{
        Vector3.up, Vector3.back, Vector3.right,
        Vector3.left, Vector3.forward, Vector3.down
    };
    public override Vector3[] sides
    {
        get { return mySides; }
    }

    public override int WhichIsUp()
    {
        // Pairs the six faces into three values: 1 and 2 give 1, 3 and 4 give 2, 5 and 6 give 3;
        // for example 5 times 0.5 is 2.5, rounded up to 3.
        return (Mathf.CeilToInt(WhichIsUp(sides) * 0.5f));
    }
}

// D4
public class D4Checker : DiceChecker
{
    /// <summary>
    /// Four normals, one per face; the base comparison reports whichever points most upward, and
    /// the last entry points straight up in local space.
    /// </summary>
    public static readonly Vector3[] mySides = new Vector3[]{
        new Vector3(-0.8f, -0.8f,  1.4f).normalized,
        new Vector3(-0.8f, -0.8f, -1.4f).normalized,
        new Vector3( 1.55f, -0.75f, 0f).normalized,
        new Vector3(  0f, 1.5f, 0.0f).normalized
    };
    public override Vector3[] sides
    {
        get { return mySides; }
    }
}

// D6
public class D6Checker : DiceChecker
{
    public static readonly Vector3[] mySides = new Vector3[]{
        Vector3.up, Vector3.back, Vector3.right,
        Vector3.left, Vector3.forward, Vector3.down
    };
    public override Vector3[] sides
    {
        get { return mySides; }
    }
}

// D8
public class D8Checker : DiceChecker
{
    /// <summary>
    /// Eight normals, four leaning up and four leaning down, matched to values 1 to 8 by their
    /// order.
    /// </summary>
    public static readonly Vector3[] mySides = new Vector3[]{
        new Vector3( 0.82f, 0.58f, 0.0f ).normalized,
        new Vector3( -0.82f, 0.58f, 0.0f ).normalized,
        new Vector3(  0, 0.58f, -0.82f ).normalized,
        new Vector3(  0, 0.58f, 0.82f ).normalized,
        new Vector3(  0,-0.58f,-0.82f ).normalized,
        new Vector3(  0,-0.58f, 0.82f ).normalized,
        new Vector3(  0.82f,-0.58f, 0.0f ).normalized,
        new Vector3( -0.82f,-0.58f, 0.0f ).normalized
    };
    public override Vector3[] sides
    {
        get { return mySides; }
    }
}

// D10
// http://upload.wikimedia.org/wikipedia/commons/thumb/3/35/D10_Faces_Layout.svg/593px-D10_Faces_Layout.svg.png
// 위 이미지 참고해서 툴에서 일일이 구함...
public class D10Checker : DiceChecker
{
    /// <summary>
    /// Ten normals alternating between the upper and lower halves; the D90 and D100 checkers hold
    /// identical values.
    /// </summary>
    public static readonly Vector3[] mySides = new Vector3[]{
        new Vector3( 0.45f, 0.65f, 0.61f ).normalized,
        new Vector3( -0.71f,-0.64f, 0.23f ).normalized,
        new Vector3(  0f, 0.65f, -0.75f ).normalized,
        new Vector3( 0.45f,-0.64f, -0.6f ).normalized,
        new Vector3( -0.44f, 0.65f, 0.61f ).normalized,
        new Vector3(  0f,-0.64f, 0.76f ).normalized,
        new Vector3( 0.72f, 0.65f, -0.22f ).normalized,
        new Vector3( -0.44f,-0.64f, -0.6f ).normalized,
        new Vector3( -0.71f, 0.65f, -0.22f ).normalized,
        new Vector3( 0.72f,-0.64f, 0.23f ).normalized
    };
    public override Vector3[] sides
    {
        get { return mySides; }
    }
}

// D12
public class D12Checker : DiceChecker
{
    /// <summary>
    /// Twelve normals: straight up, five upper faces, five lower faces, then straight down.
    /// </summary>
    public static readonly Vector3[] mySides = new Vector3[]{
        new Vector3( 0f, 1f, 0f ).normalized,
        new Vector3( 0f, 0.45f, 0.89f ).normalized,
        new Vector3( 0.85f, 0.45f, 0.28f ).normalized,
        new Vector3( -0.84f, 0.45f, 0.28f ).normalized,
        new Vector3( 0.53f, 0.45f, -0.71f ).normalized,
        new Vector3( -0.52f, 0.45f, -0.71f ).normalized,
        new Vector3( 0.53f,-0.44f, 0.72f ).normalized,
        new Vector3( -0.52f,-0.44f, 0.72f ).normalized,
        new Vector3( 0.85f,-0.44f, -0.27f ).normalized,
        new Vector3( -0.84f,-0.44f, -0.27f ).normalized,
        new Vector3( 0f, -0.44f, -0.88f ).normalized,
        new Vector3( 0f, -1f, 0f ).normalized
    };
    public override Vector3[] sides
    {
        get { return mySides; }
    }
}

// D20
public class D20Checker : DiceChecker
{
    /// <summary>
    /// Twenty normals; the first points straight down and the last straight up, so a die resting
    /// with its local up facing up reads 20.
    /// </summary>
    public static readonly Vector3[] mySides = new Vector3[]{
        new Vector3( 0f, -1f, 0f ).normalized,
        new Vector3( 0.58f, 0.75f, 0.33f ).normalized,
        new Vector3( -0.35f,-0.32f, -0.86f ).normalized,
        new Vector3( -0.35f, 0.33f, 0.87f ).normalized,
        new Vector3( 0.58f, -0.32f, 0.75f ).normalized,
        new Vector3( -0.92f, 0.33f, -0.12f ).normalized,
        new Vector3( 0.58f, -0.74f, -0.32f ).normalized,
        new Vector3( 0f, 0.74f, -0.66f ).normalized,
        new Vector3( -0.92f, -0.32f, 0.13f ).normalized,
        new Vector3( 0.58f, 0.33f, -0.74f ).normalized,
        new Vector3( -0.57f, -0.32f, 0.75f ).normalized,
        new Vector3( 0.93f, 0.33f, -0.12f ).normalized,
        new Vector3( 0f, -0.73f, 0.67f ).normalized,
        new Vector3( -0.57f, 0.75f, 0.33f ).normalized,
        new Vector3( 0.93f, -0.32f, 0.13f ).normalized,
        new Vector3( -0.57f, 0.33f, -0.74f ).normalized,
        new Vector3( 0.36f, -0.32f, -0.86f ).normalized,
        new Vector3( 0.36f, 0.33f, 0.87f ).normalized,
        new Vector3( -0.57f, -0.74f, -0.32f ).normalized,
        new Vector3( 0f, 1f, 0f ).normalized
    };
    public override Vector3[] sides
    {
        get { return mySides; }
    }
}

// D90
public class D90Checker : DiceChecker
{
    public static readonly Vector3[] mySides = new Vector3[]{
        new Vector3( 0.45f, 0.65f, 0.61f ).normalized,
        new Vector3( -0.71f,-0.64f, 0.23f ).normalized,
        new Vector3(  0f, 0.65f, -0.75f ).normalized,
        new Vector3( 0.45f,-0.64f, -0.6f ).normalized,
        new Vector3( -0.44f, 0.65f, 0.61f ).normalized,
        new Vector3(  0f,-0.64f, 0.76f ).normalized,
        new Vector3( 0.72f, 0.65f, -0.22f ).normalized,
        new Vector3( -0.44f,-0.64f, -0.6f ).normalized,
        new Vector3( -0.71f, 0.65f, -0.22f ).normalized,
        new Vector3( 0.72f,-0.64f, 0.23f ).normalized
    };
    public override Vector3[] sides
    {
        get { return mySides; }
    }

    public override int WhichIsUp()
    {
        // Folds the ten face values into tens: faces 1 to 9 give 10 to 90 and face 10 gives 0, so
        // results run from 0 to 90.
        return (WhichIsUp(sides) % 10) * 10;
    }
}

// D100
public class D100Checker : DiceChecker
{
    public static readonly Vector3[] mySides = new Vector3[]{
        new Vector3( 0.45f, 0.65f, 0.61f ).normalized,
        new Vector3( -0.71f,-0.64f, 0.23f ).normalized,
        new Vector3(  0f, 0.65f, -0.75f ).normalized,
        new Vector3( 0.45f,-0.64f, -0.6f ).normalized,
        new Vector3( -0.44f, 0.65f, 0.61f ).normalized,
        new Vector3(  0f,-0.64f, 0.76f ).normalized,
        new Vector3( 0.72f, 0.65f, -0.22f ).normalized,
        new Vector3( -0.44f,-0.64f, -0.6f ).normalized,
        new Vector3( -0.71f, 0.65f, -0.22f ).normalized,
        new Vector3( 0.72f,-0.64f, 0.23f ).normalized
    };
    public override Vector3[] sides
    {
        get { return mySides; }
    }

    public override int WhichIsUp()
    {
        // Tens come from the face as in the D90 checker and the units digit is drawn at random
        // from 0 to 9. For example face 3 and a draw of 7 give 37; face 10 and a draw of 0 give 0,
        // which is returned as 100, so results run from 1 to 100.
        int value = (WhichIsUp(sides) % 10) * 10;
        value += Random.Range(0, 10);
        return (0 == value) ? 100 : value;
    }
}
