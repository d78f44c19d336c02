/*
 * A theme section holding three scroll bar colours: arrow background, body background and face
 * background. Each is kept under a fixed name in the inherited Definitions collection. When a
 * section is loaded from XML without the body entry, it is reset to the three default colour
 * entries. UpdateDefinition derives all three colours from one origin colour by converting it to
 * HSL, applying different saturation and brightness limits, and converting back.
 */
using System;
using System.Drawing;

using System.Xml;

using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.Themes
{
    public class ScrollbarDef : CustomThemeDefinition
    {
        public const string Key = "Scrollbar";
        public const string _ArrowBack = "Arrow back";
        public const string _BodyBack = "Body back";
        public const string _FaceBack = "Face back";

        public ScrollbarDef(Theme theme) : base(theme, Key)
        {
            // The entries are added in a fixed set of three, and the properties below look them up
            // by these names.
            Definitions.Add(new ThemeColorDef(theme, _ArrowBack));
            Definitions.Add(new ThemeColorDef(theme, _BodyBack));
            Definitions.Add(new ThemeColorDef(theme, _FaceBack));
        }

        public ScrollbarDef(Theme theme, XmlTextReader reader) : base(theme, Key, reader)
        {
            // Only the body entry is checked. When it is missing, any entries that were loaded are
            // discarded and the three defaults take their place.
            if (!Definitions.Contains(_BodyBack))
            {
                Definitions.Clear();
                Definitions.Add(new ThemeColorDef(theme, _ArrowBack));
                Definitions.Add(new ThemeColorDef(theme, _BodyBack));
                Definitions.Add(new ThemeColorDef(theme, _FaceBack));
            }
        }

        public ThemeColorDef ArrowBack
        {
            get
            {
                // The as-cast gives null if the stored entry is not a ThemeColorDef.
                return this.Definitions[_ArrowBack] as ThemeColorDef;
            }
        }
        
        public ThemeColorDef BodyBack
        {
            get
            {
                return this.Definitions[_BodyBack] as ThemeColorDef;
            }
        }
        
        public ThemeColorDef FaceBack
        {
            get
            {
                return this.Definitions[_FaceBack] as ThemeColorDef;
            }
        }

        public override void UpdateDefinition(Color origin)
        {
            #region BodyBack
            // Each colour starts from its own fresh conversion of origin, so the limits applied
            // for one region do not carry over to the next.
            HSL hslScrollbar = HSL.RGB_to_HSL(origin);
            // The body uses 0.1 for the saturation limit and 0.92 for the brightness limit.
            hslScrollbar.RestrictMaxSaturation(0.1, false);
            hslScrollbar.RestrictMinBrightness(0.92);
            BodyBack.MainColor = HSL.HSL_to_RGB(hslScrollbar);
            #endregion

            #region FaceBack
            HSL hslFaceBack = HSL.RGB_to_HSL(origin);
            hslFaceBack.RestrictSaturationToColor(0.1f, 0.85f, false);
            // The face and arrow use the same saturation bounds of 0.1 and 0.85. They differ only
            // in the first brightness bound: 0.15 for the face and 0.1 for the arrow.
            hslFaceBack.RestrictBrightnessToDark(0.15f, 0.85f);
            FaceBack.MainColor = HSL.HSL_to_RGB(hslFaceBack);
            #endregion

            #region ArrowBack
            HSL hslArrowBack = HSL.RGB_to_HSL(origin);
            hslArrowBack.RestrictSaturationToColor(0.1f, 0.85f, false);
            hslArrowBack.RestrictBrightnessToDark(0.1f, 0.85f);
            ArrowBack.MainColor = HSL.HSL_to_RGB(hslArrowBack);
            #endregion
        }
    }
}
