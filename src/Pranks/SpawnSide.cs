/*
 * Lists four relative directions: front, behind, left and right.
 */
namespace IsntItReallyFunHuh.Pranks;

internal enum SpawnSide
{
    Front,
    Behind,
    Left,
    Right
}
