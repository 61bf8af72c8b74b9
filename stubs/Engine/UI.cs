// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.SocialPlatforms: the UI
// components keep their values (nothing is drawn); Text estimates its preferred size from the
// text, the font size and its rect width.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The project only imports this namespace; a namespace needs a type to exist.</summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        internal Color colorValue = new Color(1, 1, 1, 1);
        internal Material materialValue;

        public Color color
        {
            get => colorValue;
            set => colorValue = value;
        }

        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>The graphic's own material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (ReferenceEquals(materialValue, null))
                    materialValue = new Material();
                return materialValue;
            }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        internal Sprite spriteValue;

        public Sprite sprite
        {
            get => spriteValue;
            set => spriteValue = value;
        }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (!ReferenceEquals(spriteValue, null))
                rectTransform.sizeDelta = new Vector2(spriteValue.rect.width, spriteValue.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        internal Texture textureValue;

        public Texture texture
        {
            get => textureValue;
            set => textureValue = value;
        }
    }

    public class Text : MaskableGraphic
    {
        private static readonly Regex richTextTags = new Regex("<[^<>]+>");

        internal string textValue = "";
        internal int fontSizeValue = 14;
        internal Font fontValue;

        public string text
        {
            get => textValue;
            set => textValue = value ?? "";
        }

        public int fontSize
        {
            get => fontSizeValue;
            set => fontSizeValue = value;
        }

        public Font font
        {
            get => fontValue;
            set => fontValue = value;
        }

        /// <summary>Widest line, at about 0.55 of the font size per character (rich-text tags left out).</summary>
        public float preferredWidth
        {
            get
            {
                float widest = 0;
                foreach (string line in Lines())
                    widest = Math.Max(widest, LineWidth(line));
                return widest;
            }
        }

        /// <summary>Line count, wrapping each line at the rect width, times 1.15 of the font size.</summary>
        public float preferredHeight
        {
            get
            {
                float rectWidth = rectTransform.sizeDelta.x;
                int lines = 0;
                foreach (string line in Lines())
                {
                    float width = LineWidth(line);
                    lines += rectWidth > 0 && width > rectWidth ? (int)Math.Ceiling(width / rectWidth) : 1;
                }
                return lines * fontSizeValue * 1.15f;
            }
        }

        private string[] Lines()
        {
            return richTextTags.Replace(textValue, "").Split('\n');
        }

        private float LineWidth(string line)
        {
            return line.Length * fontSizeValue * 0.55f;
        }
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        internal bool interactableValue = true;

        public bool interactable
        {
            get => interactableValue;
            set => interactableValue = value;
        }
    }

    /// <summary>A placeholder Button carries a child Text, as Unity's default button does.</summary>
    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        internal bool isOnValue;

        public bool isOn
        {
            get => isOnValue;
            set => isOnValue = value;
        }
    }

    public class InputField : Selectable
    {
        internal string textValue = "";

        public string text
        {
            get => textValue;
            set => textValue = value ?? "";
        }
    }

    /// <summary>Raises onValueChanged, as a prefab wires it (a method of a target), in the
    /// LateUpdate of a frame in which its content moved.</summary>
    public class ScrollRect : EventSystems.UIBehaviour
    {
        internal float vertical = 1f;
        internal float horizontal;
        internal RectTransform content;
        internal Object valueChangedTarget;
        internal string valueChangedMethod;
        private Vector3 contentPosition;

        private void LateUpdate()
        {
            if (ReferenceEquals(content, null) || content.localPos.Equals(contentPosition))
                return;
            contentPosition = content.localPos;
            if (valueChangedTarget)
                valueChangedTarget.GetType().GetMethod(valueChangedMethod).Invoke(valueChangedTarget, new object[] { new Vector2(horizontal, vertical) });
        }

        /// <summary>0 is the bottom, 1 the top.</summary>
        public float verticalNormalizedPosition
        {
            get => vertical;
            set => vertical = value;
        }

        public float horizontalNormalizedPosition
        {
            get => horizontal;
            set => horizontal = value;
        }

        /// <summary>Nothing scrolls by inertia here, so there is nothing to stop.</summary>
        public void StopMovement()
        {
        }
    }
}

namespace UnityEngine.UI.Extensions
{
    public class UIPrimitiveBase : MaskableGraphic
    {
    }

    /// <summary>Defaults to four sides (sides + 1 distances), matching the four vertex labels a
    /// placeholder Polygon gets.</summary>
    public class UIPolygon : UIPrimitiveBase
    {
        public float[] VerticesDistances = { 1f, 1f, 1f, 1f, 1f };
    }
}
