/*
 * Adds cylindrically periodic constraints to rigid origami solving by supplying their weighted
 * error values and weighted Jacobians through the base class's two additional-enumeration
 * overrides. Null constraints and null results are skipped. The constructor that takes constraints
 * also flags the mesh as periodic. The three-argument NRSolve derives an inner iteration count
 * from the mesh's degrees of freedom.
 */
using MathNet.Numerics.LinearAlgebra;
using System.Collections.Generic;
using System;
using Crane.Constraints;

namespace Crane.Core;

public class PeriodicRigidOrigami : RigidOrigami
   {
        public PeriodicRigidOrigami() : base() { }

        public PeriodicRigidOrigami(CMesh cMesh, List<Constraint> constraints, List<CylindricallyPeriodic> periodicConstraints) : base(cMesh, constraints)
        {
            PeriodicConstraints = periodicConstraints;
            CMesh.IsPeriodic = true;
        }

        
        public List<CylindricallyPeriodic> PeriodicConstraints { get; set; }

        protected override IEnumerable<double> EnumerateAdditionalErrors()
        {
            // A null list adds no errors instead of throwing.
            if (PeriodicConstraints == null)
            {
                yield break;
            }

            foreach (var constraint in PeriodicConstraints)
            {
                if (constraint is null)
                {
                    continue;
                }

                // The same strength scales this constraint's Jacobian below, so errors and
                // Jacobian rows are weighted alike.
                double strength = ResolveConstraintStrength(constraint);
                var values = constraint.Error(CMesh);
                if (values is null)
                {
                    continue;
                }

                foreach (var value in values)
                {
                    yield return strength * value;
                }
            }
        }

        protected override IEnumerable<SparseMatrixBuilder> EnumerateAdditionalJacobians()
        {
            if (PeriodicConstraints == null)
            {
                yield break;
            }

            foreach (var constraint in PeriodicConstraints)
            {
                if (constraint is null)
                {
                    continue;
                }

                double strength = ResolveConstraintStrength(constraint);
                var jacobian = constraint.Jacobian(CMesh);
                if (jacobian is null)
                {
                    continue;
                }

                yield return ApplyConstraintStrength(jacobian, strength);
            }
        }

        public double NRSolve(Vector<double> initialMoveVector, double threshold, int iterationMax) 
        {
            // Inner count is DOF clamped to 1..100: DOF 0 gives 1, DOF 30 gives 30, DOF 250 gives
            // 100.
            int inner = Math.Max(1, Math.Min(CMesh.DOF, 100));
            return NRSolve(initialMoveVector, threshold, iterationMax, inner);
        }
            
    
}
