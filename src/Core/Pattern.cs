using System.Collections.Generic;

namespace Crane.Core
{
    /// <summary>
    /// Represents a base class for origami patterns.
    /// </summary>
    public abstract class Pattern
    {
        // Method to set up the CMesh
        protected abstract void SetCMesh();

        // Method to set up constraints
        protected abstract void SetConstraints();

        // The mesh representing the origami pattern
        public CMesh CMesh { get; protected set; }

        // List of constraints applied to the pattern
        public List<Constraint> Constraints { get; protected set; }
    }
}
