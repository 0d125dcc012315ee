/*
 * Each flag except None owns one bit of a ulong, so flags combine by bitwise OR.
 */
namespace Crane.Core;

[Flags]
public enum RigidOrigamiStateFlags : ulong
{
    None = 0,
    Fold = 1UL << 0,
    UnFold = 1UL << 1,
    RigidMode = 1UL << 2,
    PanelFlatMode = 1UL << 3,
    FoldBlockMode = 1UL << 4,
    ConstraintMode = 1UL << 5,
    RecordMode = 1UL << 6,
}
