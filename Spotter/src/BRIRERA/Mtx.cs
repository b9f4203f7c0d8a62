namespace BRIRERA;

/// <summary>
/// 3x3 matrix, used as the rotation of a World Coordinate System
/// </summary>
public class Mtx
{
    /// <summary>
    /// Elements of the matrix, row by row: a[row, column]
    /// </summary>
    private readonly double[,] a;

    /// <summary>
    /// Matrix class constructor. Makes a matrix from nine values given row by row
    /// </summary>
    /// <param name="a11">Row 1, column 1</param>
    /// <param name="a12">Row 1, column 2</param>
    /// <param name="a13">Row 1, column 3</param>
    /// <param name="a21">Row 2, column 1</param>
    /// <param name="a22">Row 2, column 2</param>
    /// <param name="a23">Row 2, column 3</param>
    /// <param name="a31">Row 3, column 1</param>
    /// <param name="a32">Row 3, column 2</param>
    /// <param name="a33">Row 3, column 3</param>
    public Mtx(double a11, double a12, double a13,
               double a21, double a22, double a23,
               double a31, double a32, double a33)
    {
        a = new double[3, 3]
        {
            { a11, a12, a13 },
            { a21, a22, a23 },
            { a31, a32, a33 }
        };
    }

    /// <summary>
    /// overloaded * operator used for multiplying a matrix by a column vector: matrix * vector
    /// </summary>
    /// <param name="matrix">Matrix left of * operator</param>
    /// <param name="vector">Vector right of * operator</param>
    /// <returns>A new vector; neither operand is changed</returns>
    public static Vect operator *(Mtx matrix, Vect vector)
    {
        double[,] m = matrix.a;

        return new Vect(m[0, 0] * vector.X + m[0, 1] * vector.Y + m[0, 2] * vector.Z,
                        m[1, 0] * vector.X + m[1, 1] * vector.Y + m[1, 2] * vector.Z,
                        m[2, 0] * vector.X + m[2, 1] * vector.Y + m[2, 2] * vector.Z);
    }
}
