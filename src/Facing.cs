/*
 * Lists the four directions in which the player can face and step across the grid.
 */
using UnityEngine;

public enum Facing
{
    LEFT, RIGHT, UP, DOWN
}
