using System;
namespace BRIRERA;

/// <summary>
/// Vector class with overloaded operators ( + - * ) and additional methods that support vector arithmetics
/// </summary>
public class Vect
{
    
    /// <summary>
    /// X vector coordinate
    /// </summary>
    private double x;

    /// <summary>
    /// Y vector coordinate
    /// </summary>
    private double y;

    /// <summary>
    /// Z vector coordinate
    /// </summary>
    private double z;

    /// <summary>
    /// Propery to get or set X vector coordinate value
    /// </summary>
    public double X
    {
        get
        {
            return x;
        }
        set
        {
            x = value;
        }
    }

    /// <summary>
    /// Propery to get or set Y vector coordinate value
    /// </summary>
    public double Y
    {
        get
        {
            return y;
        }
        set
        {
            y = value;
        }
    }

    /// <summary>
    /// Propery to get or set Z vector coordinate value
    /// </summary>
    public double Z
    {
        get
        {
            return z;
        }
        set
        {
            z = value;
        }
    }

    /// <summary>
    /// Vector class constructor. Makes an empty vector object.
    /// </summary>
    public Vect() 
    {
        x = 0;
        y = 0;
        z = 0;
    }

    /// <summary>
    /// Vector class constructor. Makes a copy of a given vector object
    /// </summary>
    /// <param name="vector">An object of type Vector</param>
    public Vect(Vect vector)
    {
        x = vector.x;
        y = vector.y;
        z = vector.z;
    }

 
    /// <summary>
    /// Vector class constructor. Makes a Vector fromm the given values
    /// </summary>
    /// <param name="x">Initial X coordinate for the Vector</param>
    /// <param name="y">Initial Y coordinate for the Vector</param>
    /// <param name="z">Initial Z coordinate for the Vector</param>
    public Vect(double x, double y, double z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    #region OVERLOADED OPERATORS

    /// <summary>
    /// overloaded + operator used for adding vectors
    /// </summary>
    /// <param name="left">Vector left of + operator: a + b</param>
    /// <param name="right">Vector right of + operator: a + b</param>
    public static Vect operator +(Vect left, Vect right)
    {
        return new Vect(left.x + right.x, left.y + right.y, left.z + right.z);
    }

    /// <summary>
    /// overloaded - operator used for inverting vectors: - vect
    /// </summary>
    /// <param name="vector"></param>
    public static Vect operator -(Vect vector)
    {
        return new Vect(-vector.x, -vector.y, -vector.z);
    }

    /// <summary>
    /// overloaded - operator used for substracting vectors
    /// </summary>
    /// <param name="left">Vector left of - operator: a - b</param>
    /// <param name="right">Vector right of + operator: a - b</param>
    public static Vect operator -(Vect left, Vect right)
    {
        return new Vect(left.x - right.x, left.y - right.y, left.z - right.z);
    }

    /// <summary>
    /// overloaded * operator used for calculating the scalar vector product
    /// </summary>
    /// <param name="left">Vector left of * operator: a * b</param>
    /// <param name="right">Vector right of * operator: a * b</param>
    public static double operator *(Vect left, Vect right)
    {
        // Returns the dot product as a number, not a vector; scaling by a number uses the overload
        // taking a double.
        return left.x * right.x + left.y * right.y + left.z * right.z;
    }

    /// <summary>
    /// overloaded * operator used for calculating the vector product between a vector and a number
    /// </summary>
    /// <param name="vector">Vector left of * operator: vector * number</param>
    /// <param name="num">Number right of + operator: vector * number</param>
    /// <returns></returns>
    public static Vect operator *(Vect vector, double num)
    {
        return new Vect(vector.x * num, vector.y * num, vector.z * num);
    }

    /// <summary>
    /// overloaded / operator used for calculating the scalar vector division
    /// </summary>
    /// <param name="vector">Vector left of / operator: vector / number</param>
    /// <param name="num">Number right of / operator: vector / number</param>
    /// <returns></returns>
    public static Vect operator /(Vect vector, double num)
    {
        // Division by zero does not throw for doubles; components become infinity, or NaN where
        // the component is also zero.
        return new Vect(vector.x / num, vector.y / num, vector.z / num);
    }

    #endregion

    #region ADDITIONAL VECTOR OPERATIONS

    /// <summary>
    /// Normalises the Vector, so that Xcoord^2 + Ycoord^2 + Zcoord^2 = 1
    /// </summary>
    public Vect Normal()
    {
        // The length is computed once up front so that all three components are divided by the
        // same value; dividing x before measuring would shrink the length used for y and z.
        double module = Math.Sqrt(x * x + y * y + z * z);

        // A zero-length vector has no direction, so a new zero vector is returned and this
        // instance is left unchanged; with module 0 the divisions below would give NaN.
        if (module == 0)
        {
            return new Vect();
        }

        // Unlike the overload taking a vector, this one changes this instance in place and returns
        // it, so callers holding the reference see the normalised values.
        x /= module;
        y /= module;
        z /= module;

        return this;
    }

    /// <summary>
    /// Normalises the given vector, so that Xcoord^2 + Ycoord^2 + Zcoord^2 = 1
    /// </summary>
    /// <param name="vector"></param>
    public Vect Normal(ref Vect vector)
    {
        double module = Math.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);

        if (module == 0)
        {
            return new Vect();
        }

        return new Vect(vector.x / module, vector.y / module, vector.z / module);
    }

    /// <summary>
    /// Makes the vector zero: [ 0 , 0 , 0 ]
    /// </summary>
    public Vect Zeros()
    {
        // Resets this instance in place and returns it so the call can be chained.
        x = 0;
        y = 0;
        z = 0;
        return this;
    }

    /// <summary>
    /// Scales the vector with given number
    /// </summary>
    /// <param name="scale">Scale factor</param>
    public void Scale(ref double scale)
    {
        // Scales this instance in place; the overload taking a vector returns a new object and
        // leaves its argument unchanged.
        this.x *= scale;
        this.y *= scale;
        this.z *= scale;
    }

    /// <summary>
    /// This function takes the x, y and z dimensions of the given Vector object and scales its with the given scale factor.
    /// </summary>
    /// <param name="vector">Vector to be scalled</param>
    /// <param name="scale">Scale factor</param>
    public Vect Scale(ref Vect vector, ref double scale)
    {
        return new Vect(vector.x * scale, vector.y * scale, vector.z * scale);
    }

    /// <summary>
    /// Inverses the vector
    /// </summary>
    public Vect Inverse()
    {
        // Changes this instance in place and returns it; the unary minus operator and the overload
        // taking a vector return a new object instead.
        x = -1 * x;
        y = -1 * y;
        z = -1 * z;

        return this;
    }

    /// <summary>
    /// Inverses the vector and returns a new object
    /// </summary>
    /// <param name="vector">Given vector</param>
    public Vect Inverse(ref Vect vector)
    {
        return new Vect(-1 * vector.x, -1 * vector.y, -1 * vector.z);
    }

    /// <summary>
    /// Makes a cross product between this vector and the given vector. The value is saved for this vector
    /// </summary>
    /// <param name="vect"></param>
    public Vect Product(ref Vect vect)
    {
        // All three components are computed into locals before any field is written, because each
        // formula reads two of the original fields; writing x first would corrupt y and z.
        double vector_x = y * vect.z - z * vect.y;
        double vector_y = z * vect.x - x * vect.z;
        double vector_z = x * vect.y - y * vect.x;

        x = vector_x;
        y = vector_y;
        z = vector_z;

        return this;
    }

    /// <summary>
    /// Method that takes 2 vectors and makes a cross product. Returns a new vector - does not overwrite the initial vector objects
    /// </summary>
    /// <param name="left"> First vector</param>
    /// <param name="right"> Second vector</param>
    public Vect Product(ref Vect left, ref Vect right)
    {
        return new Vect(left.y * right.z - left.z * right.y, left.z * right.x - left.x * right.z, left.x * right.y - left.y * right.x);
    }

    /// <summary>
    /// Calculates the vector module
    /// </summary>
    public double Module()
    {
        return Math.Sqrt(x * x + y * y + z * z);
    }

    /// <summary>
    /// Calculates the module of the given vector
    /// </summary>
    /// <param name="vector">Given vector</param>
    public double Module(ref Vect vector)
    {
        return Math.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);
    }

    /// <summary>
    /// Calculates the module of a vector of the given dimensions
    /// </summary>
    /// <param name="x">X dimension</param>
    /// <param name="y">Y dimension</param>
    /// <param name="z">Z dimension</param>
    public double Module(ref double x, ref double y, ref double z)
    {
        return Math.Sqrt(x * x + y * y + z * z);
    }

    /// <summary>
    /// Calculates the angle between the first vector and the plane whose normal is the second vector
    /// </summary>
    /// <param name="left">First vector</param>
    /// <param name="right">Second vector</param>
    public double AngletoFlat(ref Vect left, ref Vect right)
    {
        // Both squared lengths are multiplied under one square root, which equals |left| *
        // |right|; for (3,0,4) and (0,0,2) this gives sqrt(25 * 4) = 10.
        double module = Math.Sqrt((left.x * left.x + left.y * left.y + left.z * left.z) * (right.x * right.x + right.y * right.y + right.z * right.z));

        // If either vector has zero length the angle is undefined, so 0 is returned instead of
        // dividing by zero.
        if (module == 0)
        {
            return 0;
        }

        // The arcsine of the normalised dot product is the complement of the angle between the
        // vectors, which is the angle to the plane; with the example above, 8 / 10 gives
        // asin(0.8), about 0.927 radians. The result is in radians within [-pi/2, pi/2], negative
        // when left points against the normal.
        return Math.Asin((left * right) / module);

        
    }

    #endregion
}
