/*
 * Provides serializable data-contract mirrors of Unity's vector, quaternion, color and transform
 * structs, plus static helpers for parsing, distance, angle and color-scale math. Each mirror
 * class takes values in through Set overloads that every constructor uses, and gives them back
 * through To methods or explicit casts. Consistent compares two values component by component with
 * exact float equality. TransformSerializer is built from three Vector3Serialize fields, and
 * ColorDef supplies plain Color constants.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace CoreSystem
{
    [DataContract]
    public class Vector2Serialize
    {
        [DataMember]
        public float x;
        [DataMember]
        public float y;
        /// <summary>
        /// Defaults to (0,0).
        /// </summary>
        public Vector2Serialize()
        {
            Set(0);
        }
        public Vector2Serialize(float x, float y)
        {
            Set(x, y);
        }
        public Vector2Serialize(Vector2Serialize d)
        {
            Set(d.x, d.y);
        }
        public Vector2Serialize(Vector2 d)
        {
            Set(d);
        }

        public Vector2 ToVector2()
        {
            return new Vector2(x, y);
        }

        public void Set(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public void Set(float a)
        {
            Set(a, a);
        }
        public void Set(Vector2 d)
        {
            Set(d.x, d.y);
        }

        /// <summary>
        /// Returns a new object on each access, so changing the result never alters later zero
        /// values; IgnoreDataMember keeps it out of the contract.
        /// </summary>
        [IgnoreDataMember]
        public static Vector2Serialize zero
        {
            get
            {
                return new Vector2Serialize(0, 0);
            }
        }
        [IgnoreDataMember]
        public static Vector2Serialize one
        {
            get
            {
                return new Vector2Serialize(1, 1);
            }
        }

        /// <summary>
        /// Exact per-component comparison with no tolerance, so values that differ only by rounding
        /// report false; a null d throws.
        /// </summary>
        public bool Consistent(Vector2Serialize d)
        {
            return x == d.x && y == d.y;
        }

        public static bool Consistent(Vector2 o, Vector2 d)
        {
            return o.x == d.x && o.y == d.y;
        }


        public static explicit operator Vector2(Vector2Serialize v)
        {
            return new Vector2(v.x, v.y);
        }

        /// <summary>
        /// Angle of the line from p1 to p2 in degrees, taken from Atan2 so it lies between -180 and
        /// 180; for example, p1 (0,0) with p2 (0,1) gives 90, and with p2 (-1,0) gives 180.
        /// </summary>
        public static float Angle(Vector2 p1, Vector2 p2)
        {
            var dx = p2.x - p1.x;
            var dy = p2.y - p1.y;
            var angle = Mathf.Atan2(dy, dx);
            return angle * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Parses text of the form "WxH", so "1920x1080" gives (1920,1080). float.Parse uses the
        /// current culture, fewer than two parts throws IndexOutOfRangeException, and extra parts
        /// are ignored.
        /// </summary>
        public static Vector2 GetParse(string s)
        {
            string[] sc = s.Split('x');
            return new Vector2()
            {
                x = float.Parse(sc[0]),
                y = float.Parse(sc[1]),
            };
        }

        /// <summary>
        /// Euclidean distance; for example, (0,0) to (3,4) gives 5.
        /// </summary>
        public static float Magnitude(Vector2 from, Vector2 dest)
        {
            float x = dest.x - from.x;
            float y = dest.y - from.y;
            return Mathf.Sqrt(x * x + y * y);
        }

        public static Vector2 GetAbs(Vector2 v)
        {
            return new Vector2()
            {
                x = Mathf.Abs(v.x),
                y = Mathf.Abs(v.y),
            };
        }
    }


    [DataContract]
    public class Vector3Serialize
    {
        [DataMember]
        public float x;
        [DataMember]
        public float y;
        [DataMember]
        public float z;

        /// <summary>
        /// Defaults to (0,0,0).
        /// </summary>
        public Vector3Serialize()
        {
            Set(0);
        }
        public Vector3Serialize(float x, float y, float z)
        {
            Set(x, y, z);
        }
        public Vector3Serialize(Vector3Serialize d)
        {
            Set(d.x, d.y, d.z);
        }
        public Vector3Serialize(Vector3 d)
        {
            Set(d);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(x, y, z);
        }

        public void Set(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public void Set(float a)
        {
            Set(a, a, a);
        }
        public void Set(Vector3 d)
        {
            Set(d.x, d.y, d.z);
        }

        [IgnoreDataMember]
        public static Vector3Serialize zero
        {
            get
            {
                return new Vector3Serialize(0, 0, 0);
            }
        }
        [IgnoreDataMember]
        public static Vector3Serialize one
        {
            get
            {
                return new Vector3Serialize(1, 1, 1);
            }
        }

        public bool Consistent(Vector3Serialize d)
        {
            return x == d.x && y == d.y && z == d.z;
        }

        public static bool Consistent(Vector3 o, Vector3 d)
        {
            return o.x == d.x && o.y == d.y && o.z == d.z;
        }

        public static explicit operator Vector3(Vector3Serialize v)
        {
            return new Vector3(v.x, v.y, v.z);
        }

        public static Vector3 GetAbs(Vector3 v)
        {
            return new Vector3()
            {
                x = Mathf.Abs(v.x),
                y = Mathf.Abs(v.y),
                z = Mathf.Abs(v.z),
            };
        }

        public static float Magnitude(Vector3 from, Vector3 dest)
        {
            float x = dest.x - from.x;
            float y = dest.y - from.y;
            float z = dest.z - from.z;
            return Mathf.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// Linear interpolation without clamping: from (0,0,0) to dest (2,4,0), pv 0.5 gives
        /// (1,2,0), and pv 2 extrapolates to (4,8,0).
        /// </summary>
        public static Vector3 Length(Vector3 from, Vector3 dest, float pv)
        {
            return from + (dest - from) * pv;
        }


        /// <summary>
        /// Each axis takes the 2D angle of the line projected onto one plane (XY for z, YZ for x,
        /// XZ for y) and subtracts 180, so results fall between -360 and 0; for example, p2 one
        /// unit above p1 on Y gives z = 90 - 180 = -90.
        /// </summary>
        public static Vector3 Angle(Vector3 p1, Vector3 p2)
        {
            return new Vector3()
            {
                z = Vector2Serialize.Angle(new Vector2(p1.x, p1.y), new Vector2(p2.x, p2.y)) - 180,
                x = Vector2Serialize.Angle(new Vector2(p1.y, p1.z), new Vector2(p2.y, p2.z)) - 180,
                y = Vector2Serialize.Angle(new Vector2(p1.x, p1.z), new Vector2(p2.x, p2.z)) - 180,
            };
        }

        /// <summary>
        /// Keeps r's x and z and replaces only y with the XZ-plane angle, without the -180 shift
        /// that Angle applies; for example, p2 one unit along +Z from p1 gives y = 90.
        /// </summary>
        public static Vector3 AngleYZ(Vector3 r, Vector3 p1, Vector3 p2)
        {
            r.y = Vector2Serialize.Angle(new Vector2(p1.x, p1.z), new Vector2(p2.x, p2.z));
            return r;
        }

        /// <summary>
        /// Same "AxBxC" format as the 2D version, and it needs at least three parts.
        /// </summary>
        public static Vector3 GetParse(string s)
        {
            string[] sc = s.Split('x');
            return new Vector3()
            {
                x = float.Parse(sc[0]),
                y = float.Parse(sc[1]),
                z = float.Parse(sc[2]),
            };
        }
    }

    [DataContract]
    public class Vector4Serialize
    {
        [DataMember]
        public float x;
        [DataMember]
        public float y;
        [DataMember]
        public float z;
        [DataMember]
        public float w;
        /// <summary>
        /// Defaults to (0,0,0,0).
        /// </summary>
        public Vector4Serialize()
        {
            Set(0);
        }
        public Vector4Serialize(float x, float y, float z, float w)
        {
            Set(x, y, z, w);
        }
        public Vector4Serialize(Vector4Serialize d)
        {
            Set(d.x, d.y, d.z, d.w);
        }
        public Vector4Serialize(Vector4 d)
        {
            Set(d);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(x, y, z, w);
        }

        public void Set(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
        public void Set(float a)
        {
            Set(a, a, a, a);
        }
        public void Set(Vector4 d)
        {
            Set(d.x, d.y, d.z, d.w);
        }



        [IgnoreDataMember]
        public static Vector4Serialize zero
        {
            get
            {
                return new Vector4Serialize(0, 0, 0, 0);
            }
        }
        [IgnoreDataMember]
        public static Vector4Serialize one
        {
            get
            {
                return new Vector4Serialize(1, 1, 1, 1);
            }
        }

        public bool Consistent(Vector4Serialize d)
        {
            return x == d.x && y == d.y && z == d.z && w == d.w;
        }

        public static bool Consistent(Vector4 o, Vector4 d)
        {
            return o.x == d.x && o.y == d.y && o.z == d.z && o.w == d.w;
        }



        public static explicit operator Vector4(Vector4Serialize v)
        {
            return new Vector4(v.x, v.y, v.z, v.w);
        }
    }

    [DataContract]
    public class QuaternionSerialize
    {
        [DataMember]
        public float x;
        [DataMember]
        public float y;
        [DataMember]
        public float z;
        [DataMember]
        public float w;
        /// <summary>
        /// The default and zero both set all four components to 0, which differs from
        /// Quaternion.identity (0,0,0,1); one sets all four to 1.
        /// </summary>
        public QuaternionSerialize()
        {
            Set(0);
        }
        public QuaternionSerialize(float x, float y, float z, float w)
        {
            Set(x, y, z, w);
        }
        public QuaternionSerialize(QuaternionSerialize d)
        {
            Set(d.x, d.y, d.z, d.w);
        }
        public QuaternionSerialize(Quaternion d)
        {
            Set(d);
        }

        /// <summary>
        /// Components are copied as stored, with no normalization.
        /// </summary>
        public Quaternion ToQuaternion()
        {
            return new Quaternion(x, y, z, w);
        }

        public void Set(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
        public void Set(float a)
        {
            Set(a, a, a, a);
        }
        public void Set(Quaternion d)
        {
            Set(d.x, d.y, d.z, d.w);
        }


        [IgnoreDataMember]
        public static QuaternionSerialize zero
        {
            get
            {
                return new QuaternionSerialize(0, 0, 0, 0);
            }
        }
        [IgnoreDataMember]
        public static QuaternionSerialize one
        {
            get
            {
                return new QuaternionSerialize(1, 1, 1, 1);
            }
        }

        public bool Consistent(QuaternionSerialize d)
        {
            return x == d.x && y == d.y && z == d.z && w == d.w;
        }

        public static bool Consistent(Quaternion o, Quaternion d)
        {
            return o.x == d.x && o.y == d.y && o.z == d.z && o.w == d.w;
        }

        public static explicit operator Quaternion(QuaternionSerialize v)
        {
            return new Quaternion(v.x, v.y, v.z, v.w);
        }

    }
    [DataContract]
    public class ColorSerializer
    {
        [DataMember]
        public float r;
        [DataMember]
        public float g;
        [DataMember]
        public float b;
        [DataMember]
        public float a;
        /// <summary>
        /// Defaults to opaque white (1,1,1,1), while the vector types default to zero.
        /// </summary>
        public ColorSerializer()
        {
            Set(1);
        }
        public ColorSerializer(float r, float g, float b, float a)
        {
            Set(r, g, b, a);
        }
        public ColorSerializer(ColorSerializer d)
        {
            Set(d.r, d.g, d.b, d.a);
        }
        public ColorSerializer(Color d)
        {
            Set(d);
        }
        public void Set(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
        public void Set(float a)
        {
            Set(a, a, a, a);
        }
        /// <summary>
        /// Applies grey level c to all three channels with a separate alpha; for example, Set(0.5f,
        /// 1) gives (0.5,0.5,0.5,1).
        /// </summary>
        public void Set(float c, float a)
        {
            Set(c, c, c, a);
        }
        public void Set(Color d)
        {
            Set(d.r, d.g, d.b, d.a);
        }

        public Color ToColor()
        {
            return new Color(r, g, b, a);
        }


        [IgnoreDataMember]
        public static ColorSerializer white
        {
            get
            {
                return new ColorSerializer(1, 1, 1, 1);
            }
        }
        [IgnoreDataMember]
        public static ColorSerializer black
        {
            get
            {
                return new ColorSerializer(0, 0, 0, 1);
            }
        }
        [IgnoreDataMember]
        public static ColorSerializer clear
        {
            get
            {
                return new ColorSerializer(0, 0, 0, 0);
            }
        }
        [IgnoreDataMember]
        public static ColorSerializer whiteclear
        {
            get
            {
                return new ColorSerializer(1, 1, 1, 0);
            }
        }

        public bool Consistent(ColorSerializer d)
        {
            return r == d.r && g == d.g && b == d.b && a == d.a;
        }

        public static bool Consistent(Color o, Color d)
        {
            return o.r == d.r && o.g == d.g && o.b == d.b && o.a == d.a;
        }

        public static explicit operator Color(ColorSerializer c)
        {
            return new Color(c.r, c.g, c.b, c.a);
        }
        public static Color ToRGB8(int r, int g, int b)
        {
            return ToRGBA8(r, g, b, 255);
        }
        /// <summary>
        /// Scales 0–255 channel values to 0–1 by dividing by 255, so 128 becomes about 0.502;
        /// values outside 0–255 pass through unclamped.
        /// </summary>
        public static Color ToRGBA8(int r, int g, int b, int a)
        {
            //0～1までの色で表します。
            float r2 = r / 255f;
            float g2 = g / 255f;
            float b2 = b / 255f;
            float a2 = a / 255f;

            return new Color(r2, g2, b2, a2);
        }
        /// <summary>
        /// Reverses ToRGBA8 without rounding, so r 0.5 gives 127.5; callers that need integers must
        /// round the values themselves.
        /// </summary>
        public static float[] GetRGBA8(Color c)
        {
            float r2 = c.r * 255f;
            float g2 = c.g * 255f;
            float b2 = c.b * 255f;
            float a2 = c.a * 255f;

            return new float[] { r2, g2, b2, a2 };
        }
    }

    [DataContract]
    public class TransformSerializer
    {
        [DataMember]
        public Vector3Serialize position;
        [DataMember]
        public Vector3Serialize scale;
        [DataMember]
        public Vector3Serialize rotation;
        /// <summary>
        /// Position and rotation default to zero and scale to one, so applying a default instance
        /// leaves an identity local transform.
        /// </summary>
        public TransformSerializer()
        {
            position = new Vector3Serialize();
            scale = new Vector3Serialize(1, 1, 1);
            rotation = new Vector3Serialize();
        }
        public TransformSerializer(TransformSerializer d)
        {
            position = new Vector3Serialize(d.position);
            scale = new Vector3Serialize(d.scale);
            rotation = new Vector3Serialize(d.rotation);
        }
        /// <summary>
        /// Captures local values, with rotation stored as Euler angles in degrees.
        /// </summary>
        public TransformSerializer(Transform d)
        {
            position = new Vector3Serialize(d.localPosition);
            scale = new Vector3Serialize(d.localScale);
            rotation = new Vector3Serialize(d.localEulerAngles);
        }
        /// <summary>
        /// Writes the stored local position, scale and Euler rotation onto d, overwriting what it
        /// had.
        /// </summary>
        public void GetTransform(Transform d)
        {
            d.localPosition = new Vector3(position.x, position.y, position.z);
            d.localScale = new Vector3(scale.x, scale.y, scale.z);
            d.localEulerAngles = new Vector3(rotation.x, rotation.y, rotation.z);
        }

        public bool Consistent(TransformSerializer d)
        {
            return position.Consistent(d.position) && scale.Consistent(d.scale) && rotation.Consistent(d.rotation);
        }

        /// <summary>
        /// Exact comparison of local position, scale and Euler angles, component by component.
        /// </summary>
        public static bool Consistent(Transform o, Transform d)
        {
            return o.localPosition.x == d.localPosition.x && o.localPosition.y == d.localPosition.y && o.localPosition.z == d.localPosition.z
                && o.localScale.x == d.localScale.x && o.localScale.y == d.localScale.y && o.localScale.z == d.localScale.z
                && o.localEulerAngles.x == d.localEulerAngles.x && o.localEulerAngles.y == d.localEulerAngles.y && o.localEulerAngles.z == d.localEulerAngles.z;
        }
    }

    /// <summary>
    /// Plain Color constants built fresh on each access. Alpha copies c's RGB with a new alpha, so
    /// Alpha(white, 0.5f) gives (1,1,1,0.5).
    /// </summary>
    public class ColorDef
    {
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color blackclear { get { return new Color(0, 0, 0, 0); } }
        public static Color whiteclear { get { return new Color(1, 1, 1, 0); } }
        public static Color Alpha(Color c, float a)
        {
            return new Color(c.r, c.g, c.b, a);
        }
    }
}
