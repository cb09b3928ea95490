// Stand-in for DOTween's Ease (DG.Tweening) and its easing curves: each maps the elapsed fraction 0..1 to the value's fraction.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween's Ease, this enum has no Flash, InFlash, OutFlash or InOutFlash members, so
    /// code that sets those eases will not compile against this stub.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    internal static class EaseCurves
    {
        const double HalfPi = Math.PI / 2, TwoPi = Math.PI * 2, Overshoot = 1.70158;

        internal static float Evaluate(Ease ease, float time)
        {
            if (time <= 0f) return 0f;
            if (time >= 1f) return 1f;
            return (float)Curve(ease, time);
        }

        static double Curve(Ease ease, double t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Math.Cos(t * HalfPi);
                case Ease.OutSine: return Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5 * (Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return Math.Pow(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return Math.Pow(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return 1 - Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t < 0.5 ? 0.5 * Math.Pow(2, 10 * (2 * t - 1)) : 0.5 * (2 - Math.Pow(2, -10 * (2 * t - 1)));
                case Ease.InCirc: return 1 - Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5 ? 0.5 * (1 - Math.Sqrt(1 - 4 * t * t)) : 0.5 * (Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1);
                case Ease.InElastic: return -Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - 0.075) * TwoPi / 0.3);
                case Ease.OutElastic: return Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * TwoPi / 0.3) + 1;
                case Ease.InOutElastic:
                    {
                        const double p = 0.45, s = p / 4;
                        var u = 2 * t - 1;
                        return u < 0
                            ? -0.5 * Math.Pow(2, 10 * u) * Math.Sin((u - s) * TwoPi / p)
                            : 0.5 * Math.Pow(2, -10 * u) * Math.Sin((u - s) * TwoPi / p) + 1;
                    }
                case Ease.InBack: return t * t * ((Overshoot + 1) * t - Overshoot);
                case Ease.OutBack: { var u = t - 1; return u * u * ((Overshoot + 1) * u + Overshoot) + 1; }
                case Ease.InOutBack:
                    {
                        const double s = Overshoot * 1.525;
                        var u = 2 * t;
                        if (u < 1) return 0.5 * u * u * ((s + 1) * u - s);
                        u -= 2;
                        return 0.5 * (u * u * ((s + 1) * u + s) + 2);
                    }
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5 ? 0.5 * (1 - OutBounce(1 - 2 * t)) : 0.5 * OutBounce(2 * t - 1) + 0.5;
                default: return 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default
            }
        }

        static double Out(double t, int power) => 1 - Math.Pow(1 - t, power);
        static double InOut(double t, int power) => t < 0.5 ? Math.Pow(2 * t, power) / 2 : 1 - Math.Pow(2 - 2 * t, power) / 2;

        static double OutBounce(double t)
        {
            const double n = 7.5625, d = 2.75;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5 / d; return n * t * t + 0.75; }
            if (t < 2.5 / d) { t -= 2.25 / d; return n * t * t + 0.9375; }
            t -= 2.625 / d;
            return n * t * t + 0.984375;
        }
    }
}
