/*
 * Gives a UI Image its own gradient material and keeps that material's properties in step with the
 * inspector fields. A shader is picked by gradientType when the material is created.
 * SetMaterialSettings then pushes every colour, position and size field into it on Awake,
 * OnValidate and each Update, and ExecuteInEditMode makes this happen in the editor too.
 * FadeToColor animates only the colour fields, which Update then copies into the material frame by
 * frame.
 */
using Pelsara.Framework.Routines;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Backgrounds
{
    [ExecuteInEditMode]
    public class BackgroundDisolveGradientMaterial : MonoBehaviour
    {
        public enum GradientType
        {
            HorizontalDissolveAlpha,
            RadialMultiplied,
        }

        /// <summary>
        /// Read only when the material is created, so changing it while the image still holds this
        /// material does not swap the shader.
        /// </summary>
        [SerializeField] private GradientType gradientType;

        private Image image;
        private Material material;

        [SerializeField] private Color color;
        [SerializeField, Range(0f, 1f)] private float gradientSoftness = 0f;
        [SerializeField] private Color color1;
        /// <summary>
        /// In the inspector, positions range from -1 to 2 and sizes from -1 to 1. Fades never
        /// change these or gradientSoftness.
        /// </summary>
        [SerializeField, Range(-1f, 2f)] private float color1Pos;
        [SerializeField, Range(-1f, 1f)] private float color1Size = 0f;
        [SerializeField] private Color color2;
        [SerializeField, Range(-1f, 2f)] private float color2Pos;
        [SerializeField, Range(-1f, 1f)] private float color2Size = 0f;
        [SerializeField] private Color color3;
        [SerializeField, Range(-1f, 2f)] private float color3Pos;
        [SerializeField, Range(-1f, 1f)] private float color3Size = 0f;
        [SerializeField] private Color color4;
        [SerializeField, Range(-1f, 2f)] private float color4Pos;
        [SerializeField, Range(-1f, 1f)] private float color4Size = 0f;
        [SerializeField] private Color color5;
        [SerializeField, Range(-1f, 2f)] private float color5Pos;
        [SerializeField, Range(-1f, 1f)] private float color5Size = 0f;

        private Routine fadeRoutine;

        private void Awake()
        {
            Initialize();
            SetMaterialSettings();
        }

        private void Initialize()
        {
            // Returns early once the Image already uses this component's material. Otherwise, on
            // first use or after the image's material was replaced, a fresh material is created.
            if (image != null && image.material != null && image.material == material)
                return;

            image = GetComponent<Image>();
            material = new Material(GetShader());

            // Assigning the material before calling SetMaterialSettings matters, because that
            // method calls back into Initialize and the early return above is what ends the
            // recursion.
            image.material = material;

            SetMaterialSettings();
        }

        private Shader GetShader()
        {
            var shaderName = "Mirage/UI/DissolveGradient";

            // Both enum values map to their own shader, so the default name is only used for a
            // value outside the enum.
            switch (gradientType)
            {
                case GradientType.HorizontalDissolveAlpha:
                    shaderName = "Mirage/UI/DissolveGradientDissolveAlpha";
                    break;

                case GradientType.RadialMultiplied:
                    shaderName = "Mirage/UI/DissolveRadialMultiplied";
                    break;
                default:
                    break;
            }

            return Shader.Find(shaderName);
        }

        public void FadeToColor(float duration, BackgroundColorData colorData)
        {
            // A new fade stops the previous one and starts from the current colours, so an
            // interrupted fade carries on without jumping.
            if (fadeRoutine != null)
            {
                fadeRoutine.Stop();
            }

            var startColor = GetCurrentColor();

            fadeRoutine = Routine.UpdateSeconds(duration, (timer) =>
            {
                // Each tick blends from the snapshot to the target by timer.NormalizedTime. At
                // 0.5, a white colour1 fading to black becomes (0.5, 0.5, 0.5, 1).
                SetColor(LerpColor(startColor, colorData, timer.NormalizedTime));
            });
        }

        private void SetColor(BackgroundColorData colorData)
        {
            // Only the RGB of the main colour is copied, so its alpha stays whatever the inspector
            // set. Colours 1 to 5 are copied whole.
            color.r = colorData.color.r;
            color.g = colorData.color.g;
            color.b = colorData.color.b;
            
            color1 = colorData.color1;
            color2 = colorData.color2;
            color3 = colorData.color3;
            color4 = colorData.color4;
            color5 = colorData.color5;
        }

        private BackgroundColorData GetCurrentColor()
        {
            BackgroundColorData bgColorData = new BackgroundColorData();

            // Color is a struct, so this snapshot is unaffected by later writes to the fields.
            bgColorData.color = color;
            bgColorData.color1 = color1;
            bgColorData.color2 = color2;
            bgColorData.color3 = color3;
            bgColorData.color4 = color4;
            bgColorData.color5 = color5;

            return bgColorData;
        }

        private BackgroundColorData LerpColor(BackgroundColorData a, BackgroundColorData b, float value)
        {
            BackgroundColorData bgColorData = new BackgroundColorData();

            bgColorData.color = Color.Lerp(a.color, b.color, value);
            bgColorData.color1 = Color.Lerp(a.color1, b.color1, value);
            bgColorData.color2 = Color.Lerp(a.color2, b.color2, value);
            bgColorData.color3 = Color.Lerp(a.color3, b.color3, value);
            bgColorData.color4 = Color.Lerp(a.color4, b.color4, value);
            bgColorData.color5 = Color.Lerp(a.color5, b.color5, value);

            return bgColorData;
        }

        private void OnValidate()
        {
            SetMaterialSettings();
        }

        private void Update()
        {
            SetMaterialSettings();
        }

        private void SetMaterialSettings()
        {
            Initialize();

            material.SetColor("_Color", color);
            material.SetFloat("_GradientSoftness", gradientSoftness);

            material.SetColor("_Color1", color1);
            material.SetFloat("_Color1Pos", color1Pos);
            material.SetFloat("_Color1Size", color1Size);

            material.SetColor("_Color2", color2);
            material.SetFloat("_Color2Pos", color2Pos);
            material.SetFloat("_Color2Size", color2Size);

            material.SetColor("_Color3", color3);
            material.SetFloat("_Color3Pos", color3Pos);
            material.SetFloat("_Color3Size", color3Size);

            material.SetColor("_Color4", color4);
            material.SetFloat("_Color4Pos", color4Pos);
            material.SetFloat("_Color4Size", color4Size);

            material.SetColor("_Color5", color5);
            material.SetFloat("_Color5Pos", color5Pos);
            material.SetFloat("_Color5Size", color5Size);
        }
    }

    /// <summary>
    /// Colour set used as a fade target; every field defaults to white.
    /// </summary>
    [System.Serializable]
    public class BackgroundColorData
    {
        public Color color = Color.white;
        public Color color1 = Color.white;
        public Color color2 = Color.white;
        public Color color3 = Color.white;
        public Color color4 = Color.white;
        public Color color5 = Color.white;

        public Color cloudColor = Color.white;
    }
}
