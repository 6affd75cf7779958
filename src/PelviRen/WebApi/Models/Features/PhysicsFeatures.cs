/*
 * Feature classes filled by Features.GetFeature. Their lowercase property names must match the
 * feature keys exactly, because that lookup is case-sensitive. In LocationPhysicsFeature a missing
 * key leaves a nullable double as null, which stays distinct from zero.
 */
namespace PelviRen.WebApi.Models.Features
{
    public class LocationPhysicsFeature : IFeature
    {
        public bool enabled { get; set; }

        public double? gravity { get; set; }
        public double? bumperround_b { get; set; }
        public double? bumperround_f { get; set; }
        public double? gates_b { get; set; }
        public double? gates_f { get; set; }
        public double? peg_b { get; set; }
        public double? peg_f { get; set; }
        public double? propellers_b { get; set; }
        public double? propellers_f { get; set; }
        public double? star_b { get; set; }
        public double? star_f { get; set; }
        public double? slot_b { get; set; }
        public double? slot_f { get; set; }
        public double? triangle_b { get; set; }
        public double? triangle_f { get; set; }
        public double? verticalbar_b { get; set; }
        public double? verticalbar_f { get; set; }
        public double? walls_b { get; set; }
        public double? walls_f { get; set; }
        public string topspring_push { get; set; }
        public string bottomspring_push { get; set; }
        public string topgate_push { get; set; }
        public string bottomgate_push { get; set; }
    }

    /// <summary>
    /// This name lets GetFeature&lt;PhysicsFeature&gt;() find the "physics" entry;
    /// LocationPhysicsFeature has no attribute, so it must be read through the overload that takes
    /// a name.
    /// </summary>
    [FeatureName("physics")]
    public class PhysicsFeature : IFeature
    {
        public bool enabled { get; set; }

        public double gravity { get; set; }
    }
}
