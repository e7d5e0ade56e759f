/*
 * Declares the getters an implementer supplies: a type number, a width, a colour, a material and
 * points.
 */
using UnityEngine;

public interface ILineCreator
{
    int getObjectType();
    int getLineWidth();
    Color getLineColour();
    Material getMaterial();
    Vector3[] getPoints();
}
