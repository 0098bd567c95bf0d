using System;

using TelteRel.Interface.Data;

namespace TelteRel.Interface.UtilityTypes
{
    /// <summary>
    /// Represents a configurable light settings.
    /// </summary>
    public class Light : BaseNotifyProperty
    {
        private static readonly Color4 DefaultAmbientColor = Colors.White;
        private static readonly Color4 DefaultDiffuseColor = Colors.White;
        private static readonly Vector3F DefaultDiffuseLightPosition = new Vector3F(0, 0, 1.0f);
        private static readonly Vector3F DefaultSpecularLightPosition = new Vector3F(0.57735f);

        private Color4 m_SpecularColor;
        private Color4 m_RimColor;
        private Vector3F m_DiffuseLightPosition;
        private Vector3F m_SpecularLightPosition;

        /// <summary>
        /// Triggerd, if an color or position value of the light changed.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Initializes a new instance of Light class with default values.
        /// </summary>
        public Light()
        {
            m_SpecularColor = DefaultAmbientColor;
            m_RimColor = DefaultDiffuseColor;
            m_DiffuseLightPosition = DefaultDiffuseLightPosition;
            m_SpecularLightPosition = DefaultSpecularLightPosition;
        }

        /// <summary>
        /// Gets or sets specular light color.
        /// </summary>
        public Color4 SpecularColor
        {
            get { return m_SpecularColor; }
            set
            {
                if (m_SpecularColor == value)
                    return;

                OnPropertyChanging("SpecularColor");

                m_SpecularColor = value;

                OnChanged();

                OnPropertyChanged("SpecularColor");
            }
        }

        /// <summary>
        /// Gets or sets rim light color.
        /// </summary>
        public Color4 RimColor
        {
            get { return m_RimColor; }
            set
            {
                if (m_RimColor == value)
                    return;

                OnPropertyChanging("RimColor");

                m_RimColor = value;

                OnChanged();

                OnPropertyChanged("RimColor");
            }
        }

        /// <summary>
        /// Gets or sets position of the diffuse light.
        /// </summary>
        public Vector3F DiffuseLightPosition
        {
            get { return m_DiffuseLightPosition; }
            set
            {
                if (m_DiffuseLightPosition == value)
                    return;

                OnPropertyChanging("DiffuseLightPosition");

                m_DiffuseLightPosition = value;

                OnChanged();

                OnPropertyChanged("DiffuseLightPosition");
            }
        }

        /// <summary>
        /// Gets or sets position of the specular light.
        /// </summary>
        public Vector3F SpecularLightPosition
        {
            get { return m_SpecularLightPosition; }
            set
            {
                if (m_SpecularLightPosition == value)
                    return;

                OnPropertyChanging("SpecularLightPosition");

                m_SpecularLightPosition = value;

                OnChanged();

                OnPropertyChanged("SpecularLightPosition");
            }
        }

        /// <summary>
        /// Sets all properties to default values.
        /// </summary>
        public void SetDefaults()
        {
            SpecularColor = DefaultAmbientColor;
            RimColor = DefaultDiffuseColor;
            DiffuseLightPosition = DefaultDiffuseLightPosition;
            SpecularLightPosition = DefaultSpecularLightPosition;
        }

        /// <summary>
        /// Fires the change event for the light.
        /// </summary>
        protected void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
