/*
 * Stores flags of any enum type as a raw 64-bit mask and converts at each boundary, so set, clear,
 * toggle and group selection are plain bit operations.
 */
namespace Crane.Core;

public sealed class SolverState<TFlag>
    where TFlag : struct, Enum
{
    private ulong _bits;

    public SolverState(TFlag initialFlags = default)
    {
        _bits = ToUInt64(initialFlags);
    }

    public TFlag Flags
    {
        get => FromUInt64(_bits);
        set => _bits = ToUInt64(value);
    }

    public bool Has(TFlag flag)
    {
        var mask = ToUInt64(flag);
        // A zero mask such as None returns false, and a multi-bit mask needs all of its bits set.
        return mask != 0 && (_bits & mask) == mask;
    }

    public void Set(TFlag flag, bool enabled)
    {
        var mask = ToUInt64(flag);
        if (enabled)
        {
            _bits |= mask;
        }
        else
        {
            _bits &= ~mask;
        }
    }

    public void Toggle(TFlag flag)
    {
        _bits ^= ToUInt64(flag);
    }

    public void SetExclusive(TFlag selectedFlag, TFlag groupMask)
    {
        var mask = ToUInt64(groupMask);
        // Clears the whole group, then keeps only the selected bits inside it: selecting Fold
        // within Fold|UnFold leaves UnFold cleared.
        _bits &= ~mask;
        _bits |= ToUInt64(selectedFlag) & mask;
    }

    private static ulong ToUInt64(TFlag value)
    {
        return Convert.ToUInt64(value);
    }

    private static TFlag FromUInt64(ulong value)
    {
        return (TFlag)Enum.ToObject(typeof(TFlag), value);
    }
}
