using System;
using System.Collections.Generic;
using System.Linq;
using SelreLix.MindBody.HRV.Model;

namespace SelreLix.MindBody.HRV.Process
{
    /// <summary>
    /// Keeps the RR intervals (ms) of the last <see cref="WindowMilliseconds"/> and computes the HRV indices of them
    /// into <see cref="Model"/>: time domain, Poincaré, and band powers of a Hann-windowed periodogram of the RR
    /// series resampled at <see cref="ResampleHz"/> by linear interpolation and linearly detrended.
    /// </summary>
    public class HRVProcessor
    {
        public const int MinRR = 300, MaxRR = 2000, WindowMilliseconds = 300000, MinBeats = 30;
        public const double ResampleHz = 4, VLFLow = 0.0033, LFLow = 0.04, HFLow = 0.15, HFHigh = 0.4;

        private readonly object _sync = new object();
        private readonly List<int> _rr = new List<int>();
        private long _sum;

        public HRVProcessor(HRVModel model)
        {
            Model = model;
        }

        public HRVModel Model { get; }

        /// <summary>Adds one RR interval; false if outside <see cref="MinRR"/>..<see cref="MaxRR"/>.</summary>
        public bool AddRR(int rr, double heartRate)
        {
            if (rr < MinRR || rr > MaxRR)
                return false;
            lock (_sync)
            {
                _rr.Add(rr);
                _sum += rr;
                while (_sum > WindowMilliseconds)
                {
                    _sum -= _rr[0];
                    _rr.RemoveAt(0);
                }
            }
            Model.HeartRate = heartRate > 0 ? heartRate : 60000.0 / rr;
            return true;
        }

        public void Clear()
        {
            lock (_sync)
            {
                _rr.Clear();
                _sum = 0;
            }
        }

        /// <summary>Computes the indices of the window; false (model unchanged) below <see cref="MinBeats"/> beats.</summary>
        public bool Calculate()
        {
            double[] rr;
            lock (_sync)
            {
                if (_rr.Count < MinBeats)
                    return false;
                rr = _rr.Select(r => (double)r).ToArray();
            }
            double[] diff = rr.Skip(1).Select((r, i) => r - rr[i]).ToArray();
            double[] length = rr.Skip(1).Select((r, i) => Math.Sqrt(r * r + rr[i] * rr[i])).ToArray();
            double sdnn = StdDev(rr, rr.Length - 1), sdsd = StdDev(diff, diff.Length - 1), sd1 = sdsd / Math.Sqrt(2);
            Spectrum(rr, out double vlf, out double lf, out double hf);

            Model.MeanRate = 60000 / rr.Average();
            Model.SDNN = sdnn;
            Model.RMSSD = Math.Sqrt(diff.Average(d => d * d));
            Model.SDSD = sdsd;
            Model.PNN50 = diff.Count(d => Math.Abs(d) > 50) * 100.0 / diff.Length;
            Model.SD1 = sd1;
            Model.SD2 = Math.Sqrt(Math.Max(0, 2 * sdnn * sdnn - sd1 * sd1));
            Model.VAI = rr.Skip(1).Select((r, i) => Math.Abs(Math.Atan2(r, rr[i]) * 180 / Math.PI - 45)).Average();
            Model.VLI = StdDev(length, length.Length);
            Model.VLF = (float)vlf;
            Model.LF = (float)lf;
            Model.HF = (float)hf;
            Model.TP = (float)(vlf + lf + hf);
            Model.LFNorm = (float)(lf * 100 / (lf + hf));
            Model.HFnorm = (float)(hf * 100 / (lf + hf));
            Model.LFDivideHF = hf > 0 ? (float)(lf / hf) : float.NaN;
            return true;
        }

        private static double StdDev(double[] values, int divisor)
        {
            double mean = values.Average();
            return Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / divisor);
        }

        /// <summary>Band powers (ms²): resample, detrend, Hann window, one-sided periodogram summed per band.</summary>
        private static void Spectrum(double[] rr, out double vlf, out double lf, out double hf)
        {
            int n = rr.Length;
            double[] t = new double[n];
            for (int i = 0; i < n; i++)
                t[i] = (i > 0 ? t[i - 1] : 0) + rr[i] / 1000;
            int m = (int)((t[n - 1] - t[0]) * ResampleHz) + 1;
            double[] x = new double[m];
            for (int k = 0, j = 0; k < m; k++)
            {
                double tk = t[0] + k / ResampleHz;
                while (j < n - 2 && t[j + 1] < tk)
                    j++;
                x[k] = rr[j] + (rr[j + 1] - rr[j]) * (tk - t[j]) / (t[j + 1] - t[j]);
            }
            double km = (m - 1) / 2.0, xm = x.Average(), sxy = 0, sxx = 0, sw = 0;
            for (int k = 0; k < m; k++)
            {
                sxy += (k - km) * (x[k] - xm);
                sxx += (k - km) * (k - km);
            }
            for (int k = 0; k < m; k++)
            {
                double w = 0.5 - 0.5 * Math.Cos(2 * Math.PI * k / (m - 1));
                x[k] = (x[k] - xm - sxy / sxx * (k - km)) * w;
                sw += w * w;
            }
            vlf = lf = hf = 0;
            double df = ResampleHz / Math.Max(m, 1024);   // zero-padded grid
            for (int b = 1; b * df < HFHigh; b++)
            {
                double f = b * df, re = 0, im = 0;
                for (int k = 0; k < m; k++)
                {
                    re += x[k] * Math.Cos(2 * Math.PI * f * k / ResampleHz);
                    im += x[k] * Math.Sin(2 * Math.PI * f * k / ResampleHz);
                }
                double power = 2 * (re * re + im * im) / (ResampleHz * sw) * df;
                if (f >= HFLow)
                    hf += power;
                else if (f >= LFLow)
                    lf += power;
                else if (f >= VLFLow)
                    vlf += power;
            }
        }
    }
}
