/*
 * Defines serializable settings for screen effects: a transition effect, a fixed overlay image, a
 * second overlay, particles, and a set of camera post-effects. ViewEffectsData owns one
 * ViewCameraEffectsData, which owns seven ViewCameraEffectsDataValue slots, each holding an on
 * flag and two floats. Every type has a copy constructor that builds new nested objects, so a copy
 * can be edited without touching its source. Optimization builds on that copy path: it copies the
 * whole tree, then nulls every camera effect slot whose flag is off.
 */
namespace CoreSystem.AdvSystem
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ViewEffectsData {

        //-- trans effect
        [DataMember]
        public string transfx_mask;
        [DataMember]
        public int transfx_type;
        [DataMember]
        public float transfx_time;
        [DataMember]
        public bool transfx_enabled;
        [DataMember]
        public string fix_image;
        [DataMember]
        public string fix_mask;
        [DataMember]
        public int fix_type;
        [DataMember]
        public int fix_alpha;
        [DataMember]
        public ColorSerializer fix_color;
        [DataMember]
        public float fix_time;
        [DataMember]
        public float fix_delay;
        [DataMember]
        public bool fix_enable;
        [DataMember]
        public string fixeffect;
        [DataMember]
        public int fixetype;
        [DataMember]
        public string fixdis_image;
        [DataMember]
        public int fixdis_type;
        [DataMember]
        public float fixdis_time;
        [DataMember]
        public float fixdis_speed;
        [DataMember]
        public ColorSerializer fixdis_color;
        [DataMember]
        public TransformSerializer fixdis_trans;
        [DataMember]
        public bool fixdis_enabled;
        [DataMember]
        public int particle_type;
        [DataMember]
        public float particle_time;
        [DataMember]
        public float particle_speed;
        [DataMember]
        public TransformSerializer particle_trans;
        [DataMember]
        public bool particle_enabled;

        [DataMember]
        public ViewCameraEffectsData cam_efx;

        /// <summary>
        /// Defaults: transition and particle times are 0.5, speeds are 1, fix_type and fix_alpha
        /// are 1, fix_time is 1, and every enabled flag is false, so a new instance shows nothing
        /// until a flag is set.
        /// </summary>
        public ViewEffectsData() {
            fixeffect = "";
            fixetype = 0;
            fixdis_image = "";
            fixdis_type = 0;
            fixdis_enabled = false;
            fixdis_time = 0.5f;
            fixdis_speed = 1f;
            fixdis_trans = new TransformSerializer();
            fixdis_color = new ColorSerializer();

            particle_type = 0;
            particle_time = 0.5f;
            particle_speed = 1f;
            particle_trans = new TransformSerializer();
            particle_enabled = false;

            cam_efx = new ViewCameraEffectsData();

            transfx_mask = "";
            transfx_type = 0;
            transfx_time = 0.5f;
            transfx_enabled = false;
            fix_image = "";
            fix_mask = "";
            fix_type = 1;
            fix_alpha = 1;
            fix_time = 1f;
            fix_delay = 0f;
            fix_enable = false;
            // The fix_color value is taken from ColorSerializer.white here and in Reset; the copy
            // constructor, by contrast, wraps it in a new ColorSerializer.
            fix_color = ColorSerializer.white;
        }

        public ViewEffectsData(ViewEffectsData d) {
            fixeffect = d.fixeffect;
            fixetype = d.fixetype;
            fixdis_type = d.fixdis_type;
            fixdis_image = d.fixdis_image;
            fixdis_enabled = d.fixdis_enabled;
            fixdis_time = d.fixdis_time;
            fixdis_speed = d.fixdis_speed;
            // Nested serializers are rebuilt, not assigned, so the copy and d never share these
            // transform or color objects.
            fixdis_trans = new TransformSerializer(d.fixdis_trans);
            fixdis_color = new ColorSerializer(d.fixdis_color);

            particle_type = d.particle_type;
            particle_time = d.particle_time;
            particle_speed = d.particle_speed;
            particle_trans = new TransformSerializer(d.particle_trans);
            particle_enabled = d.particle_enabled;

            // Camera effect slots that are null in d stay null in the copy.
            cam_efx = new ViewCameraEffectsData(d.cam_efx);

            // マスクと画像
            transfx_mask = d.transfx_mask;
            transfx_type = d.transfx_type;
            transfx_time = d.transfx_time;
            transfx_enabled = d.transfx_enabled;
            fix_image = d.fix_image;
            fix_mask = d.fix_mask;
            fix_type = d.fix_type;
            fix_alpha = d.fix_alpha;
            fix_time = d.fix_time;
            fix_delay = d.fix_delay;
            fix_enable = d.fix_enable;
            fix_color = new ColorSerializer(d.fix_color);
        }

        /// <summary>
        /// Only the transition and fix fields go back to their constructor defaults; the fixdis,
        /// particle and cam_efx settings keep their current values.
        /// </summary>
        public void Reset() {
            // マスクと画像
            transfx_mask = "";
            transfx_type = 0;
            transfx_time = 0.5f;
            transfx_enabled = false;
            fix_image = "";
            fix_mask = "";
            fix_type = 1;
            fix_alpha = 1;
            fix_time = 1f;
            fix_delay = 0f;
            fix_enable = false;
            fix_color = ColorSerializer.white;
        }

        /// <summary>
        /// Works on a copy, so c is left as it was. Each of the seven slots in c.cam_efx must be
        /// non-null, because its enable flag is read. For example, if only blur and glow are
        /// enabled, the result keeps those two and has null for the other five. The cam_efx enable
        /// and sync flags are copied unchanged.
        /// </summary>
        public static ViewEffectsData Optimization(ViewEffectsData c) {
            ViewEffectsData d = new ViewEffectsData(c);

            d.cam_efx.blur = d.cam_efx.blur.enable ? d.cam_efx.blur : null;
            d.cam_efx.gray = d.cam_efx.gray.enable ? d.cam_efx.gray : null;
            d.cam_efx.sepia = d.cam_efx.sepia.enable ? d.cam_efx.sepia : null;
            d.cam_efx.nega = d.cam_efx.nega.enable ? d.cam_efx.nega : null;
            d.cam_efx.glow = d.cam_efx.glow.enable ? d.cam_efx.glow : null;
            d.cam_efx.motionblur = d.cam_efx.motionblur.enable ? d.cam_efx.motionblur : null;
            d.cam_efx.sunshafts = d.cam_efx.sunshafts.enable ? d.cam_efx.sunshafts : null;

            return d;
        }
    }

    /// <summary>
    /// A master enable flag and a sync flag, followed by one value slot for each of seven camera
    /// effects.
    /// </summary>
    [DataContract]
    public class ViewCameraEffectsData {
        [DataMember]
        public bool enable;
        [DataMember]
        public bool sync;
        [DataMember]
        public ViewCameraEffectsDataValue blur;
        [DataMember]
        public ViewCameraEffectsDataValue gray;
        [DataMember]
        public ViewCameraEffectsDataValue sepia;
        [DataMember]
        public ViewCameraEffectsDataValue nega;
        [DataMember]
        public ViewCameraEffectsDataValue glow;
        [DataMember]
        public ViewCameraEffectsDataValue motionblur;
        [DataMember]
        public ViewCameraEffectsDataValue sunshafts;

        public ViewCameraEffectsData() {
            enable = false;
            sync = false;
            blur = new ViewCameraEffectsDataValue();
            gray = new ViewCameraEffectsDataValue();
            sepia = new ViewCameraEffectsDataValue();
            nega = new ViewCameraEffectsDataValue();
            glow = new ViewCameraEffectsDataValue();
            motionblur = new ViewCameraEffectsDataValue();
            sunshafts = new ViewCameraEffectsDataValue();
        }

        /// <summary>
        /// Each slot is copied only when the source slot is non-null; otherwise it keeps the field
        /// default of null, so an optimized instance copies as optimized.
        /// </summary>
        public ViewCameraEffectsData(ViewCameraEffectsData d) {
            enable = d.enable;
            sync = d.sync;
            if (d.blur != null) blur = new ViewCameraEffectsDataValue(d.blur);
            if (d.gray != null) gray = new ViewCameraEffectsDataValue(d.gray);
            if (d.sepia != null) sepia = new ViewCameraEffectsDataValue(d.sepia);
            if (d.nega != null) nega = new ViewCameraEffectsDataValue(d.nega);
            if (d.glow != null) glow = new ViewCameraEffectsDataValue(d.glow);
            if (d.motionblur != null) motionblur = new ViewCameraEffectsDataValue(d.motionblur);
            if (d.sunshafts != null) sunshafts = new ViewCameraEffectsDataValue(d.sunshafts);
        }

        /// <summary>
        /// Replaces all seven slots with fresh disabled defaults, which also refills any slots that
        /// Optimization nulled; enable and sync are left unchanged.
        /// </summary>
        public void Reset() {
            blur = new ViewCameraEffectsDataValue();
            gray = new ViewCameraEffectsDataValue();
            sepia = new ViewCameraEffectsDataValue();
            nega = new ViewCameraEffectsDataValue();
            glow = new ViewCameraEffectsDataValue();
            motionblur = new ViewCameraEffectsDataValue();
            sunshafts = new ViewCameraEffectsDataValue();
        }
    }

    /// <summary>
    /// One camera effect's setting: an on flag plus two float parameters, both 1 by default.
    /// </summary>
    [DataContract]
    public class ViewCameraEffectsDataValue {
        [DataMember]
        public bool enable;
        [DataMember]
        public float value0;
        [DataMember]
        public float value1;

        public ViewCameraEffectsDataValue() {
            Set(false, 1f, 1f);
        }

        public ViewCameraEffectsDataValue(ViewCameraEffectsDataValue d) {
            Set(d);
        }

        /// <summary>
        /// The argument d must be non-null; its three fields are copied through the three-argument
        /// Set.
        /// </summary>
        public void Set(ViewCameraEffectsDataValue d) {
            Set(d.enable, d.value0, d.value1);
        }

        public void Set(bool b, float v0, float v1) {
            enable = b; value0 = v0; value1 = v1;
        }
    }
}
