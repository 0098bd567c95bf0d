namespace TelteRel.Interface.UtilityTypes
{
    /// <summary>
    /// Represents a material used in rendering.
    /// </summary>
    public class RenderMaterial : BaseNotifyProperty
    {
        /// <summary>
        /// Default render material. (0.3f,0.6f, 0.3f, 0.0f, 0.0f)
        /// </summary>
        public static readonly RenderMaterial DefaultRenderMaterial = new RenderMaterial();

        /// <summary>
        /// Default ambient material intensity. (0.3f)
        /// </summary>
        public const float DefaultAmbientIntensity = 0.3f;

        /// <summary>
        /// Default diffuse material intensity. (0.6f)
        /// </summary>
        public const float DefaultDiffuseIntensity = 0.6f;

        /// <summary>
        /// Default specular material intensity. (0.3f)
        /// </summary>
        public const float DefaultSpecularIntensity = 0.3f;

        /// <summary>
        /// Default rim material intensity. (0.0f)
        /// </summary>
        public const float DefaultRimIntensity = 0.0f;

        /// <summary>
        /// Default Reflection material color intensity. (0.0f)
        /// </summary>
        public const float DefaultReflectionIntensity = 0.0f;

        /// <summary>
        /// All five fields are readonly and set only in the constructors, so a material never
        /// changes after construction. One instance, such as DefaultRenderMaterial, can therefore
        /// be shared by many users without any of them seeing its values change. To vary one
        /// intensity, build a new instance instead.
        /// </summary>
        private readonly float m_AmbientIntensity;
        private readonly float m_DiffuseIntensity;
        private readonly float m_SpecularIntensity;
        private readonly float m_RimIntensity;
        private readonly float m_ReflectionColorIntensity;

        /// <summary>
        /// Gets ambient intensity.
        /// </summary>
        public float AmbientIntensity
        {
            get { return m_AmbientIntensity; }
        }

        /// <summary>
        /// Gets diffuse intensity.
        /// </summary>
        public float DiffuseIntensity
        {
            get { return m_DiffuseIntensity; }
        }

        /// <summary>
        /// Gets specular intensity.
        /// </summary>
        public float SpecularIntensity
        {
            get { return m_SpecularIntensity; }
        }

        /// <summary>
        /// Gets rim intensity.
        /// </summary>
        public float RimIntensity
        {
            get { return m_RimIntensity; }
        }

        /// <summary>
        /// Gets relfection material color intensity.
        /// </summary>
        public float ReflectionColorIntensity
        {
            get { return m_ReflectionColorIntensity; }
        }

        /// <summary>
        /// Initializes new instance of RenderMaterial class.
        /// </summary>
        public RenderMaterial()
        {
            // These constants are compile-time values, so assemblies that read them keep the old
            // numbers until rebuilt. The shared DefaultRenderMaterial gets the same five values
            // here: (0.3, 0.6, 0.3, 0.0, 0.0).
            m_AmbientIntensity = DefaultAmbientIntensity;
            m_DiffuseIntensity = DefaultDiffuseIntensity;
            m_SpecularIntensity = DefaultSpecularIntensity;
            m_RimIntensity = DefaultRimIntensity;
            m_ReflectionColorIntensity = DefaultReflectionIntensity;
        }

        /// <summary>
        /// Initializes a new instance of RenderMaterial class.
        /// </summary>
        /// <param name="ambientIntensity">Ambient intensity.</param>
        /// <param name="diffuseIntensity">Diffuse intensity.</param>
        /// <param name="specularIntensity">Specular intensity.</param>
        /// <param name="rimIntensity">Rim intensity.</param>
        /// <param name="reflectionColorIntensity">Reflection color material intensity.</param>
        public RenderMaterial(float ambientIntensity, float diffuseIntensity, float specularIntensity, float rimIntensity, float reflectionColorIntensity)
        {
            // Values are stored as given, with no range check, so negative, zero or NaN
            // intensities pass through unchanged to whatever reads them.
            this.m_AmbientIntensity = ambientIntensity;
            this.m_DiffuseIntensity = diffuseIntensity;
            this.m_SpecularIntensity = specularIntensity;
            this.m_RimIntensity = rimIntensity;
            this.m_ReflectionColorIntensity = reflectionColorIntensity;
        }
    }
}
