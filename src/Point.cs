/*
 * Mutable integer grid coordinate with value equality, vector-style operators and one-step
 * neighbour helpers. Up moves toward smaller Y and Down toward larger Y. The instance methods
 * Up/Down/Left/Right change this point, while the GetX forms and the operators return new points.
 */
using System.Collections.Generic;

[System.Serializable]
public class Point
{
    public int X;
    public int Y;

    public Point(int x, int y)
    {
        X   = x;
        Y   = y;
    }

    public Point(Point pt)
    {
        X   = pt.X;
        Y   = pt.Y;
    }

    public Point() { }

    /// <summary>
    /// One shared (0,0) instance, returned to every caller of Empty.
    /// </summary>
    public static readonly Point        Empty       = new Point();
    /// <summary>
    /// For (3,4), Size is 7 and Volume is 12.
    /// </summary>
    public int                          Size        => X + Y;
    public int                          Volume      => X * Y;

    /// <summary>
    /// An int's hash is its own value, so (1,2) gives (527+1)*31+2 = 16370. It uses the same fields
    /// as Equals, so equal points hash equally.
    /// </summary>
    public override int GetHashCode()
    {
        return (527 + X.GetHashCode()) * 31 + Y.GetHashCode();
    }

    /// <summary>
    /// Compares coordinates, not references; null or a non-Point object is unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        Point pt            = obj as Point;

        if (pt == null)
            return false;
        else
            return X == pt.X && Y == pt.Y;
    }

    public void                     Set(int nX, int nY)
    {
        X       = nX;
        Y       = nY;
    }

    public void                     Set(Point pt)
    {
        X       = pt.X;
        Y       = pt.Y;
    }

    /// <summary>
    /// Operators build new points and leave both operands unchanged.
    /// </summary>
    public static Point     operator +(Point a, Point b)
    {
        return new Point(a.X + b.X, a.Y + b.Y);
    }

    public static Point     operator -(Point a, Point b)
    {
        return new Point(a.X - b.X, a.Y - b.Y);
    }

    public static Point     operator *(Point p, int s)
    {
        return new Point(p.X * s, p.Y * s);
    }

    /// <summary>
    /// Returns the first entry with matching coordinates, or null when none matches.
    /// </summary>
    public static Point     FindPoint(List<Point> points, Point pt)
    {
        return points.Find((p) =>
        {
            return p.X == pt.X && p.Y == pt.Y;
        });
    }

    public void         Offset(int dx, int dy)
    {
        X += dx;
        Y += dy;
    }

    public void         Up()
    {
        Y -= 1;
    }

    public void         Down()
    {
        Y += 1;
    }

    public void         Left()
    {
        X -= 1;
    }

    public void         Right()
    {
        X += 1;
    }

    public Point        GetUp()
    {
        return GetUp(this);
    }

    public Point        GetDown()
    {
        return GetDown(this);
    }

    public Point        GetLeft()
    {
        return GetLeft(this);
    }

    public Point        GetRight()
    {
        return GetRight(this);
    }

    public static Point     GetUp(Point pt)
    {
        return new Point(pt.X + 0, pt.Y - 1);
    }

    public static Point     GetDown(Point pt)
    {
        return new Point(pt.X + 0, pt.Y + 1);
    }

    public static Point     GetLeft(Point pt)
    {
        return new Point(pt.X - 1, pt.Y + 0);
    }

    public static Point     GetRight(Point pt)
    {
        return new Point(pt.X + 1, pt.Y + 0);
    }

    public override string ToString()
    {
        return $"{X}, {Y}";
    }
}
