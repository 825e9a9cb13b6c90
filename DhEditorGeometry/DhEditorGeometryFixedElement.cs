/*
 * Describes an element fixed at a single point, with a rotation about its normal and a list of
 * snap rules. Each snap rule gives a direction, a target name, and how the source and target align
 * (minimum, center or maximum, defaulting to center).
 */
using System.Collections.Generic;

namespace DhEditorGeometry
{
    public class DhEditorGeometryFixedElement : DhEditorGeometryElement
    {
        public DhEditorGeometryFixedElement()
        {
            Point = new DhEditorGeometryPoint();
            Snappings = new List<DhEditorGeometrySnap>();
        }

        /// <summary>
        /// Point has no setter, so callers change its coordinates in place.
        /// </summary>
        public DhEditorGeometryPoint Point { get; }
        public double RotationAroundNormal { get; set; }
        public List<DhEditorGeometrySnap> Snappings { get; }
    }

    public enum DhEditorGeometryAlignment
    {
        Minimum,
        Center,
        Maximum
    }

    public class DhEditorGeometrySnap
    {
        public DhEditorGeometrySnap()
        {
            Direction = new DhEditorGeometryPoint();
            SourceAlignment = DhEditorGeometryAlignment.Center;
            TargetAlignment = DhEditorGeometryAlignment.Center;
            TargetName = "";
        }

        public DhEditorGeometryPoint Direction;
        public string TargetName;
        public DhEditorGeometryAlignment SourceAlignment;
        public DhEditorGeometryAlignment TargetAlignment;
    };
}
