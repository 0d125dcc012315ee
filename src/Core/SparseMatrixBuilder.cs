namespace Crane.Core;

/// <summary>
/// One Jacobian block: (row, column, value) elements, rows counted from the block's first row.
/// </summary>
public class SparseMatrixBuilder
{
    public SparseMatrixBuilder(int rows, List<Tuple<int, int, double>> elements)
    {
        Rows = rows;
        Elements = elements;
    }

    public int Rows { get; }

    public List<Tuple<int, int, double>> Elements { get; }
}
