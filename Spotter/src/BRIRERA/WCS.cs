/*
 * Holds a world frame's orientation matrix, reference location vector and scale factor as public
 * fields the constructor fills.
 */
namespace BRIRERA;

/// <summary>
/// Abstract World Coordinate System
/// </summary>
public class WCS
{
    public double Scale;

    public Vect ReferenceLocation;

    public Mtx ReferenceOrientation;

    public WCS(Mtx orientation, Vect translation, double scale)
    {
        ReferenceOrientation = orientation;
        // Vect is a mutable class, so this keeps the caller's object rather than a copy.
        ReferenceLocation = translation;
        Scale = scale;
    }
}
