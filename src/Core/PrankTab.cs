/*
 * Names the menu tabs under which each prank is grouped.
 */
namespace IsntItReallyFunHuh.Core;

internal enum PrankTab
{
    Status,
    Prank,
    Item,
    Spawn,
    Director
}
