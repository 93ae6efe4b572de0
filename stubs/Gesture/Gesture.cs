// Stand-in for the third-party unistroke gesture recogniser's Gesture: one stroke, normalised
// the $1 way (resampled, rotated to its indicative angle, scaled to a square, centred on the
// origin) and scored against every template of a GestureLibrary.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
    // Points a stroke is resampled to, and the side of the square it is scaled into.
    const int SampleCount = 64;
    const float SquareSize = 250f;
    // The path distance is searched over +-45 degrees, down to 2 degrees (golden section).
    const double AngleRange = Math.PI / 4;
    const double AnglePrecision = Math.PI / 90;
    static readonly double Phi = 0.5 * (Math.Sqrt(5) - 1);
    static readonly double HalfDiagonal = 0.5 * Math.Sqrt(2 * SquareSize * SquareSize);

    internal readonly string name;
    // Normalised for the path distance, and as a unit vector for the cosine score.
    readonly double[] xs, ys;
    readonly double[] vector;

    public Gesture(List<Vector2> points, string name)
    {
        this.name = name;
        Resample(points, out xs, out ys);
        RotateBy(xs, ys, -IndicativeAngle(xs, ys));
        // The cosine score needs no scaling: the vector is centred and made unit length.
        vector = new double[2 * SampleCount];
        Translate(xs, ys);
        double length = 0;
        for (int i = 0; i < SampleCount; i++)
        {
            vector[2 * i] = xs[i];
            vector[2 * i + 1] = ys[i];
            length += xs[i] * xs[i] + ys[i] * ys[i];
        }
        length = Math.Sqrt(length);
        for (int i = 0; i < vector.Length; i++)
            vector[i] = length > 0 ? vector[i] / length : 0;
        ScaleToSquare(xs, ys);
        Translate(xs, ys);
    }

    /// <summary>
    /// Scores this stroke against every template of the library and reports the best name and
    /// its score (0..1) through result.SetGestureResult; an empty library reports "none" with 0.
    /// result is the game's GestureResult: the game's scripts build on this assembly, so the
    /// call is bound by name at run time.
    /// </summary>
    public void Recognize(GestureLibrary library, object result, bool useProtractor)
    {
        string bestName = "none";
        float bestScore = 0f;
        foreach (Gesture template in library.templates)
        {
            double score = useProtractor ? CosineScore(template) : PathScore(template);
            score = Math.Max(0, Math.Min(1, score));
            if (score > bestScore)
            {
                bestScore = (float)score;
                bestName = template.name;
            }
        }
        ((dynamic)result).SetGestureResult(bestName, bestScore);
    }

    // $1: the mean point distance at the best rotation, mapped to 1 (same) .. 0 (half diagonal).
    double PathScore(Gesture template)
    {
        double a = -AngleRange, b = AngleRange;
        double x1 = Phi * a + (1 - Phi) * b, f1 = DistanceAtAngle(template, x1);
        double x2 = (1 - Phi) * a + Phi * b, f2 = DistanceAtAngle(template, x2);
        while (Math.Abs(b - a) > AnglePrecision)
        {
            if (f1 < f2)
            {
                b = x2; x2 = x1; f2 = f1;
                x1 = Phi * a + (1 - Phi) * b; f1 = DistanceAtAngle(template, x1);
            }
            else
            {
                a = x1; x1 = x2; f1 = f2;
                x2 = (1 - Phi) * a + Phi * b; f2 = DistanceAtAngle(template, x2);
            }
        }
        return 1 - Math.Min(f1, f2) / HalfDiagonal;
    }

    double DistanceAtAngle(Gesture template, double angle)
    {
        double cos = Math.Cos(angle), sin = Math.Sin(angle), sum = 0;
        for (int i = 0; i < SampleCount; i++)
        {
            double dx = xs[i] * cos - ys[i] * sin - template.xs[i];
            double dy = xs[i] * sin + ys[i] * cos - template.ys[i];
            sum += Math.Sqrt(dx * dx + dy * dy);
        }
        return sum / SampleCount;
    }

    // Protractor: the angle between the two unit vectors at the best rotation (closed form),
    // mapped to 1 (same) .. 0 (a right angle or more); the bare cosine rates a scribble too high.
    double CosineScore(Gesture template)
    {
        double a = 0, b = 0;
        for (int i = 0; i < vector.Length; i += 2)
        {
            a += vector[i] * template.vector[i] + vector[i + 1] * template.vector[i + 1];
            b += vector[i] * template.vector[i + 1] - vector[i + 1] * template.vector[i];
        }
        double angle = Math.Atan(b / a);
        if (double.IsNaN(angle))
            return 0;
        double cosine = Math.Max(-1, Math.Min(1, a * Math.Cos(angle) + b * Math.Sin(angle)));
        return 1 - Math.Acos(cosine) / (Math.PI / 2);
    }

    // Equally spaced points along the stroke's path.
    static void Resample(List<Vector2> points, out double[] xs, out double[] ys)
    {
        xs = new double[SampleCount];
        ys = new double[SampleCount];
        double pathLength = 0;
        for (int i = 1; i < points.Count; i++)
            pathLength += Distance(points[i - 1].x, points[i - 1].y, points[i].x, points[i].y);
        double interval = pathLength / (SampleCount - 1), walked = 0;
        double px = points[0].x, py = points[0].y;
        xs[0] = px; ys[0] = py;
        int n = 1;
        for (int i = 1; i < points.Count && n < SampleCount; i++)
        {
            double qx = points[i].x, qy = points[i].y;
            double d = Distance(px, py, qx, qy);
            while (interval > 0 && walked + d >= interval && n < SampleCount)
            {
                double t = (interval - walked) / d;
                px += t * (qx - px);
                py += t * (qy - py);
                xs[n] = px; ys[n] = py; n++;
                d = Distance(px, py, qx, qy);
                walked = 0;
            }
            walked += d;
            px = qx; py = qy;
        }
        // Rounding can leave the last slots short: they take the stroke's end.
        Vector2 last = points[points.Count - 1];
        for (; n < SampleCount; n++)
        {
            xs[n] = last.x; ys[n] = last.y;
        }
    }

    static double IndicativeAngle(double[] xs, double[] ys)
    {
        Centroid(xs, ys, out double cx, out double cy);
        return Math.Atan2(cy - ys[0], cx - xs[0]);
    }

    static void RotateBy(double[] xs, double[] ys, double angle)
    {
        Centroid(xs, ys, out double cx, out double cy);
        double cos = Math.Cos(angle), sin = Math.Sin(angle);
        for (int i = 0; i < xs.Length; i++)
        {
            double dx = xs[i] - cx, dy = ys[i] - cy;
            xs[i] = dx * cos - dy * sin + cx;
            ys[i] = dx * sin + dy * cos + cy;
        }
    }

    static void ScaleToSquare(double[] xs, double[] ys)
    {
        double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
        for (int i = 0; i < xs.Length; i++)
        {
            minX = Math.Min(minX, xs[i]); maxX = Math.Max(maxX, xs[i]);
            minY = Math.Min(minY, ys[i]); maxY = Math.Max(maxY, ys[i]);
        }
        // A side under one unit (a straight stroke) is not stretched.
        double w = Math.Max(maxX - minX, 1), h = Math.Max(maxY - minY, 1);
        for (int i = 0; i < xs.Length; i++)
        {
            xs[i] *= SquareSize / w;
            ys[i] *= SquareSize / h;
        }
    }

    // Moves the centroid to the origin.
    static void Translate(double[] xs, double[] ys)
    {
        Centroid(xs, ys, out double cx, out double cy);
        for (int i = 0; i < xs.Length; i++)
        {
            xs[i] -= cx;
            ys[i] -= cy;
        }
    }

    static void Centroid(double[] xs, double[] ys, out double cx, out double cy)
    {
        cx = 0; cy = 0;
        for (int i = 0; i < xs.Length; i++)
        {
            cx += xs[i];
            cy += ys[i];
        }
        cx /= xs.Length;
        cy /= ys.Length;
    }

    static double Distance(double x1, double y1, double x2, double y2)
    {
        return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
    }
}
