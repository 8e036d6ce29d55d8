// Stand-in for DOTween's shortcut extensions and its Sprite, UI and TextMesh Pro modules (DOTween by Demigiant): tweens
// on Transform, Camera, Material, SpriteRenderer, Graphic, Image, CanvasGroup and TMP_Text, each targeting the object
// it was called on and reading its start value when it first updates.
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector(target, () => target.localPosition, p => target.localPosition = p, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return ToAxis(target, () => target.localPosition, p => target.localPosition = p, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return ToAxis(target, () => target.localPosition, p => target.localPosition = p, 2, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector(target, () => target.position, p => target.position = p, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return ToAxis(target, () => target.position, p => target.position = p, 0, endValue, duration);
        }

        // RotateMode.Fast: each Euler axis turns the short way (at most 180 degrees).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.rotation.eulerAngles;
                Vector3 change = new Vector3(Shortest(endValue.x - from.x), Shortest(endValue.y - from.y), Shortest(endValue.z - from.z));
                return e => target.rotation = Quaternion.Euler(from + change * e);
            });
        }

        static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 end = new Vector3(endValue, endValue, endValue);
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return e => target.localScale = from + (end - from) * e;
            });
        }

        // Shakes the scale around its start: swings to +punch, then alternately back past the start (scaled by the
        // elasticity) and forward, shrinking each swing, and ends on the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            elasticity = Math.Clamp(elasticity, 0f, 1f);
            int swings = Math.Max(2, (int)(vibrato * duration));
            float[] points = new float[swings + 1];
            for (int i = 1; i < swings; i++)
            {
                float decay = 1f - (i - 1f) / (swings - 1f);
                points[i] = i % 2 == 1 ? decay : -decay * elasticity;
            }
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return e =>
                {
                    float s = Math.Clamp(e, 0f, 1f) * swings;
                    int i = Math.Min((int)s, swings - 1);
                    float k = points[i] + (points[i + 1] - points[i]) * (s - i);
                    target.localScale = from + punch * k;
                };
            });
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.orthographicSize;
                return e => target.orthographicSize = from + (endValue - from) * e;
            });
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            // This stub makes no HasProperty check on the material, whereas DOTween logs a missing
            // colour property and returns null instead of a tween.
            return ToColor(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // A position from its value at the start to endValue.
        internal static Tweener ToVector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = get();
                return e => set(from + (endValue - from) * e);
            });
        }

        // One axis of a position (0 x, 2 z) from its value at the start to endValue; the other axes are left as they are.
        internal static Tweener ToAxis(object target, Func<Vector3> get, Action<Vector3> set, int axis, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = axis == 0 ? get().x : get().z;
                return e =>
                {
                    Vector3 p = get();
                    float v = from + (endValue - from) * e;
                    if (axis == 0)
                    {
                        p.x = v;
                    }
                    else
                    {
                        p.z = v;
                    }
                    set(p);
                };
            });
        }

        // A colour from its value at the start to endValue.
        internal static Tweener ToColor(object target, Func<Color> get, Action<Color> set, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color from = get();
                return e => set(Lerp(from, endValue, e));
            });
        }

        // The alpha alone, from its value at the start to endValue.
        internal static Tweener ToAlpha(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = get().a;
                return e => set(WithAlpha(get(), from + (endValue - from) * e));
            });
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        internal static Color WithAlpha(Color c, float a)
        {
            return new Color(c.r, c.g, c.b, a);
        }
    }

    public static partial class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ShortcutExtensions.ToColor(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.ToAlpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // Adds only its own change each update, so it blends with other colour tweens on the same renderer; the change
        // is measured from the colour at the call.
        public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color now = target.color;
            Color change = new Color(endValue.r - now.r, endValue.g - now.g, endValue.b - now.b, endValue.a - now.a);
            return new Tweener(target, duration, () =>
            {
                float last = 0f;
                return e =>
                {
                    Color c = target.color;
                    float d = e - last;
                    last = e;
                    target.color = new Color(c.r + change.r * d, c.g + change.g * d, c.b + change.b * d, c.a + change.a * d);
                };
            });
        }
    }

    public static partial class DOTweenModuleUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.ToColor(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.ToAlpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Clamp(endValue, 0f, 1f);
            return new Tweener(target, duration, () =>
            {
                float from = target.fillAmount;
                return e => target.fillAmount = from + (endValue - from) * e;
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.alpha;
                return e => target.alpha = from + (endValue - from) * e;
            });
        }
    }

    public static partial class ShortcutExtensionsTMPText
    {
        // Types the text in from the start: the shown part grows by characters; with rich text the tags are copied
        // whole and not counted. The part of the old text beyond the typed length stays until it is overwritten.
        public static Tweener DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled)
        {
            endValue = endValue ?? "";
            int total = Visible(endValue, richTextEnabled);
            return new Tweener(target, duration, () =>
            {
                string from = target.text ?? "";
                return e =>
                {
                    int n = (int)Math.Round(Math.Clamp(e, 0f, 1f) * total);
                    string shown = Prefix(endValue, n, richTextEnabled);
                    target.text = from.Length > n ? shown + from.Substring(n) : shown;
                };
            });
        }

        static int Visible(string s, bool rich)
        {
            int n = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int close = rich && s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > i)
                {
                    i = close;
                    continue;
                }
                n++;
            }
            return n;
        }

        static string Prefix(string s, int count, bool rich)
        {
            if (count >= Visible(s, rich))
            {
                return s;
            }
            StringBuilder sb = new StringBuilder();
            int n = 0;
            for (int i = 0; i < s.Length && n < count; i++)
            {
                int close = rich && s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > i)
                {
                    sb.Append(s, i, close - i + 1);
                    i = close;
                    continue;
                }
                sb.Append(s[i]);
                n++;
            }
            return sb.ToString();
        }
    }
}
