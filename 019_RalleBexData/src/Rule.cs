using System.Collections.Generic;
using WSManager.ViGateway;

namespace RalleBex.Data
{
    /// <summary>
    /// A search behaviour offered to the user: which parameters it has, its three sensitivity
    /// presets (Tolerances) and the server's default criteria per object size.
    /// </summary>
    public class Rule
    {
        public Rule(RuleType ruleType)
        {
            RuleType = ruleType;
            Name = ruleType.ToString();
            Tolerances = new List<Tolerance>();
            switch (ruleType)
            {
                case RuleType.PersonMoving:
                case RuleType.PersonLineCrossing:
                case RuleType.PersonOccupancy:
                case RuleType.PersonCrowding:
                case RuleType.PersonAny:
                    ObjectType = RuleObjectType.Person;
                    break;
                case RuleType.VehicleMoving:
                case RuleType.VehicleStopped:
                case RuleType.VehicleLineCrossing:
                case RuleType.VehicleAny:
                    ObjectType = RuleObjectType.Vehicle;
                    break;
                case RuleType.ObjectSuspicious:
                case RuleType.ObjectRemoval:
                case RuleType.ObjectAny:
                    ObjectType = RuleObjectType.Object;
                    break;
                case RuleType.FaceAny:
                case RuleType.FaceByImage:
                    ObjectType = RuleObjectType.Face;
                    break;
                default:
                    ObjectType = RuleObjectType.Any;
                    break;
            }
        }

        public RuleType RuleType { get; set; }
        public RuleObjectType ObjectType { get; set; }
        public string Name { get; set; }

        public bool HasHeight { get; set; }
        public bool HasSize { get; set; }
        public bool HasTime { get; set; }
        public bool HasNumOfPeople { get; set; }
        public bool IsLineDrawing { get; set; }
        public bool HasDensity { get; set; }
        public bool HasMovementPath { get; set; }
        public bool HeightVisible { get; set; }
        public bool SizeVisible { get; set; }
        public bool HasColor { get; set; }

        public List<Tolerance> Tolerances { get; set; }
        /// <summary>
        /// The server's default criteria for this rule's object class, one entry per object size.
        /// </summary>
        public QueryDefaultCriteriaClassificationSize[] DefaultCriteria { get; set; }
        public int DefaultSubType { get; set; }
        public ObjectClassSize SelectedObjectClassSize { get; set; }
    }

    /// <summary>
    /// One sensitivity preset of a rule.
    /// </summary>
    public class Tolerance
    {
        public Tolerance()
        {
            RangeParams = new List<RangeParam>();
        }

        public uint NumOfPeople { get; set; }
        public uint DensityPercent { get; set; }
        public uint DwellTime { get; set; }
        public float Height { get; set; }
        public float Size { get; set; }
        public List<RangeParam> RangeParams { get; set; }
    }

    /// <summary>
    /// A min/max range of a height or size, for one camera type.
    /// </summary>
    public class RangeParam
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public CameraType CameraType { get; set; }
    }
}
