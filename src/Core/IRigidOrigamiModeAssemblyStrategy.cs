/*
 * Contract for an assembly mode: an enabled switch, error values and Jacobian builders.
 */
#nullable enable
using System.Collections.Generic;

namespace Crane.Core;

internal interface IRigidOrigamiModeAssemblyStrategy
{
    bool IsEnabled { get; }

    IEnumerable<double> GetErrors();

    IEnumerable<SparseMatrixBuilder> GetJacobians();
}
