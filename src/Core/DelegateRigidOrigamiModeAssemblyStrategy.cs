/*
 * Wraps three caller-supplied delegates as a rigid origami mode assembly strategy, so a mode's
 * enabled check, error values and Jacobian builders can be supplied inline.
 */
#nullable enable
using System;
using System.Collections.Generic;

namespace Crane.Core
{
    internal sealed class DelegateRigidOrigamiModeAssemblyStrategy : IRigidOrigamiModeAssemblyStrategy
    {
        private readonly Func<bool> _isEnabled;
        private readonly Func<IEnumerable<double>> _errorProvider;
        private readonly Func<IEnumerable<SparseMatrixBuilder>> _jacobianProvider;

        internal DelegateRigidOrigamiModeAssemblyStrategy(
            Func<bool> isEnabled,
            Func<IEnumerable<double>> errorProvider,
            Func<IEnumerable<SparseMatrixBuilder>> jacobianProvider)
        {
            _isEnabled = isEnabled;
            _errorProvider = errorProvider;
            _jacobianProvider = jacobianProvider;
        }

        /// <summary>
        /// Each member invokes its delegate on every call with no caching, so repeated reads can
        /// return different results.
        /// </summary>
        public bool IsEnabled => _isEnabled();
        public IEnumerable<double> GetErrors() => _errorProvider();
        public IEnumerable<SparseMatrixBuilder> GetJacobians() => _jacobianProvider();
    }
}
