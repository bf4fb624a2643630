/*
 * Describes four scene lights, one directional, one point and a left and right spot, as
 * serializable ValueData entries. Each entry can carry a MoveData that describes a target state
 * and timing. All three types copy deeply, by building new vectors, colors and move objects, so
 * edits to a copy stay local.
 */
namespace CoreSystem.AdvSystem
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ViewLightData {
        [DataMember]
        public ValueData direct;
        [DataMember]
        public ValueData point;
        [DataMember]
        public ValueData spotL;
        [DataMember]
        public ValueData spotR;

        /// <summary>
        /// Each light is built with an object initializer on top of Clear's defaults and then
        /// passed through the copy constructor. For example, direct ends up with intensity 0.35,
        /// range 100, angle 50 and enable false. Because the copy turns the null move into a new
        /// MoveData, all four default lights have a non-null move.
        /// </summary>
        public ViewLightData() {
            direct = new ValueData(new ValueData {
                intensity = 0.35f
            });

            point = new ValueData(new ValueData {
                intensity = 0.5f, range = 50f
            });

            spotL = new ValueData(new ValueData {
                intensity = 0.5f, range = 100f, angle = 40f, 
                position = new Vector3Serialize(-5f, 4f, 0f), 
                rotation = new Vector3Serialize(2.3f, 2.9f, 0f)
            });
            spotR = new ValueData(new ValueData {
                intensity = 0.5f, range = 100f, angle = 40f, 
                position = new Vector3Serialize(5f,4f,0f),
                rotation = new Vector3Serialize(2.3f, -2.9f, 0f)
            });
        }

        /// <summary>
        /// All four lights in d must be non-null.
        /// </summary>
        public ViewLightData(ViewLightData d) {
            direct = new ValueData(d.direct);
            point = new ValueData(d.point);
            spotL = new ValueData(d.spotL);
            spotR = new ValueData(d.spotR);
        }
        
        /// <summary>
        /// One light's settings. Clear leaves move null, but every path through the copy
        /// constructor gives a non-null move.
        /// </summary>
        [DataContract]
        public class ValueData {
            [DataMember]
            public bool enable;
            [DataMember]
            public float intensity;
            [DataMember]
            public float range;
            [DataMember]
            public float angle;
            [DataMember]
            public  Vector3Serialize position;
            [DataMember]
            public Vector3Serialize rotation;
            [DataMember]
            public  ColorSerializer color;
            [DataMember]
            public MoveData move;

            public ValueData() {
                Clear();
            }

            /// <summary>
            /// Defaults: light off, intensity 5, range 100, angle 50, new zero vectors and a
            /// default color, and no move.
            /// </summary>
            public void Clear() {
                enable = false;
                intensity = 5f;
                range = 100f; angle = 50f;
                position = new Vector3Serialize();
                rotation = new Vector3Serialize();
                color = new ColorSerializer();
                move = null;
            }

            /// <summary>
            /// Same defaults as Clear, but with the given intensity and copies of v and r; v and r
            /// are not kept by reference.
            /// </summary>
            public ValueData(float i, Vector3Serialize v, Vector3Serialize r) {
                enable = false;
                intensity = i;
                range = 100f; angle = 50f;
                position = new Vector3Serialize(v);
                rotation = new Vector3Serialize(r);
                color = new ColorSerializer();
                move = null;
            }

            public ValueData(ValueData d) {
                enable = d.enable;
                intensity = d.intensity;
                range = d.range;
                angle = d.angle;
                position = new Vector3Serialize(d.position);
                rotation = new Vector3Serialize(d.rotation);
                color = new ColorSerializer(d.color);
                // A null move in d becomes a fresh default MoveData, so the copy never holds null
                // here.
                move = new MoveData(d.move ?? new MoveData());
            }
        }

        /// <summary>
        /// The target values for a light plus move timing fields. Its defaults differ from
        /// ValueData in one field: intensity is 0 here, not 5.
        /// </summary>
        [DataContract]
        public class MoveData {
            [DataMember]
            public Vector3Serialize position;
            [DataMember]
            public Vector3Serialize rotation;
            [DataMember]
            public ColorSerializer color;
            [DataMember]
            public float intensity;
            [DataMember]
            public float range;
            [DataMember]
            public float angle;
            [DataMember]
            public int moveMode;
            [DataMember]
            public float moveTime;
            [DataMember]
            public float moveDelay;
            [DataMember]
            public int moveLoop;
            [DataMember]
            public bool moveNext;

            public MoveData() {
                Clear();
            }

            public void Clear() {
                position = new Vector3Serialize();
                rotation = new Vector3Serialize();
                color = new ColorSerializer();
                intensity = 0;
                range = 100f;
                angle = 50f;
                moveMode = 0;
                moveTime = 0;
                moveDelay = 0;
                moveLoop = 0;
                moveNext = false;
            }

            public MoveData(MoveData d) {
                position = new Vector3Serialize(d.position);
                rotation = new Vector3Serialize(d.rotation);
                color = new ColorSerializer(d.color);
                intensity = d.intensity;
                range = d.range;
                angle = d.angle;

                moveMode = d.moveMode;
                moveTime = d.moveTime;
                moveDelay = d.moveDelay;
                moveLoop = d.moveLoop;
                moveNext = d.moveNext;
            }
        }
    }
}
