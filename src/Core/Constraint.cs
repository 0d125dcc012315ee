/*
 * Base for extra solver rows: Error gives values, Jacobian their derivatives.
 */
namespace Crane.Core;

public abstract class Constraint
{
    public double Strength { get; set; } = 1.0;

    public abstract double[] Error(CMesh cMesh);

    public abstract SparseMatrixBuilder Jacobian(CMesh cMesh);
}
