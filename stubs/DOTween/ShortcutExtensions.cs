// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO* tweens on Rigidbody, Transform, RectTransform, Material and Graphic.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        #region Helpers
        private static float L(float a, float b, float p)
        {
            return Tweener.Lerp(a, b, p);
        }

        private static Vector3 L(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(L(a.x, b.x, p), L(a.y, b.y, p), L(a.z, b.z, p));
        }

        // The angle from a to b the short way, in -180..180.
        private static float Delta(float a, float b)
        {
            return ((b - a) % 360 + 540) % 360 - 180;
        }
        #endregion

        #region Rigidbody
        /// <summary>
        /// DOTween moves a Rigidbody through MovePosition, while this stub writes its position
        /// directly.
        /// </summary>
        public static Tweener DOMoveX(this Rigidbody i_Body, float i_To, float i_Duration)
        {
            return new Tweener(i_Body, i_Duration, t =>
            {
                float from = i_Body.position.x;
                float to = t.m_Relative ? from + i_To : i_To;
                return p =>
                {
                    Vector3 v = i_Body.position;
                    i_Body.position = new Vector3(L(from, to, p), v.y, v.z);
                };
            });
        }

        // Fast: the short way to Euler(i_To); FastBeyond360: the euler angles from the start to i_To (360 * n turns n times);
        // LocalAxisAdd: the start rotation turned by i_To about its own axes.
        public static Tweener DORotate(this Rigidbody i_Body, Vector3 i_To, float i_Duration, RotateMode i_Mode = RotateMode.Fast)
        {
            // DOTween turns a Rigidbody through MoveRotation and honours SetRelative. This stub
            // writes the rotation directly and ignores m_Relative.
            return new Tweener(i_Body, i_Duration, t =>
            {
                Quaternion start = i_Body.rotation;
                Vector3 from = start.eulerAngles;
                Vector3 to = i_Mode == RotateMode.Fast
                    ? new Vector3(from.x + Delta(from.x, i_To.x), from.y + Delta(from.y, i_To.y), from.z + Delta(from.z, i_To.z))
                    : i_To;
                if (i_Mode == RotateMode.LocalAxisAdd)
                {
                    return p => i_Body.rotation = start * Quaternion.Euler(L(Vector3.zero, to, p));
                }
                return p => i_Body.rotation = Quaternion.Euler(L(from, to, p));
            });
        }
        #endregion

        #region Transform
        // Shakes the local position with random offsets that turn back and fade out, ending where it began.
        public static Tweener DOShakePosition(this Transform i_Transform, float i_Duration, float i_Strength, int i_Vibrato, float i_Randomness)
        {
            // DOTween's shake also has snapping and fadeOut options and default vibrato and
            // randomness. This stub always fades out and offers none of these.
            return new Tweener(i_Transform, i_Duration, t =>
            {
                Vector3 start = i_Transform.localPosition;
                int count = System.Math.Max(2, (int)(i_Vibrato * i_Duration));
                Vector3[] offsets = new Vector3[count + 1];
                Vector3 dir = Vector3.zero;
                for (int i = 1; i < count; i++)
                {
                    // Roughly opposite to the last shake, off by up to i_Randomness degrees' worth of noise.
                    float k = i == 1 ? 1 : i_Randomness / 180;
                    Vector3 d = new Vector3(Random.Range(-1f, 1f) * k - dir.x, Random.Range(-1f, 1f) * k - dir.y, Random.Range(-1f, 1f) * k - dir.z);
                    float length = System.MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                    dir = length > 0 ? d * (1 / length) : Vector3.up;
                    offsets[i] = dir * (i_Strength * (count - i) / count);
                }
                return p =>
                {
                    float f = System.Math.Clamp(p, 0, 1) * count;
                    int i = System.Math.Min((int)f, count - 1);
                    i_Transform.localPosition = start + L(offsets[i], offsets[i + 1], f - i);
                };
            });
        }

        public static Tweener DOScale(this Transform i_Transform, Vector3 i_To, float i_Duration)
        {
            // SetRelative is ignored here, as it is in DOColor and DOFloat below, whereas DOTween
            // would add the end value to the start.
            return new Tweener(i_Transform, i_Duration, t =>
            {
                Vector3 from = i_Transform.localScale;
                return p => i_Transform.localScale = L(from, i_To, p);
            });
        }

        public static Tweener DOScale(this Transform i_Transform, float i_To, float i_Duration)
        {
            return i_Transform.DOScale(new Vector3(i_To, i_To, i_To), i_Duration);
        }

        public static Tweener DOLocalMoveY(this Transform i_Transform, float i_To, float i_Duration)
        {
            return new Tweener(i_Transform, i_Duration, t =>
            {
                float from = i_Transform.localPosition.y;
                float to = t.m_Relative ? from + i_To : i_To;
                return p =>
                {
                    Vector3 v = i_Transform.localPosition;
                    i_Transform.localPosition = new Vector3(v.x, L(from, to, p), v.z);
                };
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform i_Transform, float i_To, float i_Duration)
        {
            return new Tweener(i_Transform, i_Duration, t =>
            {
                float from = i_Transform.anchoredPosition.x;
                float to = t.m_Relative ? from + i_To : i_To;
                return p => i_Transform.anchoredPosition = new Vector2(L(from, to, p), i_Transform.anchoredPosition.y);
            });
        }
        #endregion

        #region Material and Graphic
        private static Color L(Color a, Color b, float p)
        {
            return new Color(L(a.r, b.r, p), L(a.g, b.g, p), L(a.b, b.b, p), L(a.a, b.a, p));
        }

        public static Tweener DOColor(this Material i_Material, Color i_To, string i_Property, float i_Duration)
        {
            return new Tweener(i_Material, i_Duration, t =>
            {
                Color from = i_Material.GetColor(i_Property);
                return p => i_Material.SetColor(i_Property, L(from, i_To, p));
            });
        }

        public static Tweener DOFloat(this Material i_Material, float i_To, string i_Property, float i_Duration)
        {
            return new Tweener(i_Material, i_Duration, t =>
            {
                float from = i_Material.GetFloat(i_Property);
                return p => i_Material.SetFloat(i_Property, L(from, i_To, p));
            });
        }

        public static Tweener DOColor(this Graphic i_Graphic, Color i_To, float i_Duration)
        {
            return new Tweener(i_Graphic, i_Duration, t =>
            {
                Color from = i_Graphic.color;
                return p => i_Graphic.color = L(from, i_To, p);
            });
        }
        #endregion
    }
}
