// Replaces the maker's native JNI library (whose numerical algorithms are not in the repository) with a C# computation.
using System;
using System.Linq;

namespace Com.Velbeza.Pelmedex.Demoforso
{
    public static class JniUtils
    {
        const double ErrorValue = -9999999.0;

        /// <summary>
        /// 振幅：峰峰值，最大值出现在最小值之后为正（上升），之前为负（下降）
        /// </summary>
        public static double Amplitude(double[] arr, int len)
        {
            if (!IsValid(arr, len))
            {
                return ErrorValue;
            }
            int maxIndex = 0;
            int minIndex = 0;
            for (int i = 1; i < len; i++)
            {
                if (arr[i] > arr[maxIndex])
                {
                    maxIndex = i;
                }
                if (arr[i] < arr[minIndex])
                {
                    minIndex = i;
                }
            }
            double peakToPeak = arr[maxIndex] - arr[minIndex];
            return maxIndex >= minIndex ? peakToPeak : -peakToPeak;
        }

        /// <summary>
        /// 波宽：相邻波峰的平均间距（点数）；不足两个波峰时整段算一个波
        /// </summary>
        public static double Width(double[] arr, int len)
        {
            if (!IsValid(arr, len))
            {
                return ErrorValue;
            }
            int[] peaks = Peaks(arr, len);
            if (peaks.Length < 2)
            {
                return len;
            }
            return (double)(peaks[peaks.Length - 1] - peaks[0]) / (peaks.Length - 1);
        }

        /// <summary>
        /// 波率：每点的波峰数
        /// </summary>
        public static double Rate(double[] arr, int len)
        {
            if (!IsValid(arr, len))
            {
                return ErrorValue;
            }
            return (double)Peaks(arr, len).Length / len;
        }

        /// <summary>
        /// 趋势：对序号做最小二乘直线拟合，取拟合线在最后一点的值（与数据同量纲的当前水平）
        /// </summary>
        public static double Trend(double[] arr, int len)
        {
            if (!IsValid(arr, len))
            {
                return ErrorValue;
            }
            double meanX = (len - 1) / 2.0;
            double meanY = Mean(arr, len);
            double sxy = 0;
            double sxx = 0;
            for (int i = 0; i < len; i++)
            {
                sxy += (i - meanX) * (arr[i] - meanY);
                sxx += (i - meanX) * (i - meanX);
            }
            double slope = sxx == 0 ? 0 : sxy / sxx;
            return meanY + slope * (len - 1 - meanX);
        }

        /// <summary>
        /// 能量：绝对值之和
        /// </summary>
        public static double Energy(double[] arr, int len)
        {
            if (!IsValid(arr, len))
            {
                return ErrorValue;
            }
            return arr.Take(len).Sum(x => Math.Abs(x));
        }

        /// <summary>
        /// 方差：总体方差（除以 n）
        /// </summary>
        public static double Variance(double[] arr, int len)
        {
            if (!IsValid(arr, len))
            {
                return ErrorValue;
            }
            double mean = Mean(arr, len);
            return arr.Take(len).Sum(x => (x - mean) * (x - mean)) / len;
        }

        /// <summary>
        /// 去离群值：把每个值截到 [bottom, top] 与 [mean - rangeLimit*std, mean + rangeLimit*std] 的交集内，长度不变
        /// </summary>
        public static double[] GetNoOutlier(double[] arr, int len, double bottom, double top, double mean, double std, double rangeLimit)
        {
            if (!IsValid(arr, len) ||
                !IsFinite(bottom) || !IsFinite(top) || !IsFinite(mean) || !IsFinite(std) || !IsFinite(rangeLimit) ||
                std < 0 || rangeLimit < 0)
            {
                return null;
            }
            double floor = Math.Max(bottom, mean - rangeLimit * std);
            double ceiling = Math.Min(top, mean + rangeLimit * std);
            if (floor > ceiling)
            {
                return null;
            }
            return arr.Take(len).Select(x => Math.Min(Math.Max(x, floor), ceiling)).ToArray();
        }

        /// <summary>
        /// 缺失值：11 点窗口的中心点（第 6 个）在 [bottom, top] 内则原样返回，否则取窗口内有效值的均值
        /// </summary>
        public static double GetMissValue(double[] arr, double bottom, double top)
        {
            if (arr == null || arr.Length != 11 || !(bottom <= top))
            {
                return ErrorValue;
            }
            Func<double, bool> isValid = x => IsFinite(x) && x >= bottom && x <= top;
            if (isValid(arr[5]))
            {
                return arr[5];
            }
            double[] valid = arr.Where(isValid).ToArray();
            return valid.Length == 0 ? ErrorValue : valid.Average();
        }

        static bool IsValid(double[] arr, int len)
        {
            if (arr == null || len <= 0 || len > arr.Length)
            {
                return false;
            }
            for (int i = 0; i < len; i++)
            {
                if (!IsFinite(arr[i]))
                {
                    return false;
                }
            }
            return true;
        }

        static bool IsFinite(double x)
        {
            return !double.IsNaN(x) && !double.IsInfinity(x);
        }

        static double Mean(double[] arr, int len)
        {
            return arr.Take(len).Sum() / len;
        }

        // 波峰：比左邻大、且右侧第一个不相等的值更小的内部点（平顶取第一个点）
        static int[] Peaks(double[] arr, int len)
        {
            return Enumerable.Range(1, Math.Max(0, len - 2))
                .Where(i =>
                {
                    int j = i + 1;
                    while (j < len - 1 && arr[j] == arr[i])
                    {
                        j++;
                    }
                    return arr[i] > arr[i - 1] && arr[j] < arr[i];
                })
                .ToArray();
        }
    }
}
