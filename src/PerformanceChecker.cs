/*
 * Reports whether the GPU counts as high spec: the device name must start with a listed GPU name
 * and contain a first number above that entry's model number.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class PerformanceChecker
{
    public static bool IsHighSpec()
    {
        return CheckSpec((SystemInfo.graphicsDeviceName));
    }

    // 対象のGPUの型だった場合、高速判定します
    private static readonly GpuData[] gpuList = new GpuData[]
    {
        new GpuData("Adreno", 400),
    };

    // GPU名 検索
    private static bool CheckSpec(string deviceName)
    {
        foreach (var gpu in gpuList)
        {
            // The name is inserted into the pattern unescaped, so any regex characters in it would
            // act as regex syntax.
            var pattern = string.Format("^{0}", gpu.gpuName);

            // Adreno で始まるかどうか
            bool match = Regex.IsMatch(deviceName, pattern);
            if (match)
            {
                // 機種名の数値を取得
                MatchCollection mc = Regex.Matches(deviceName, @"[0-9]+");
                // Uses the first run of digits anywhere in the name: with an entry of 400, a name
                // whose first number is 530 gives true, 400 gives false, and a name without digits
                // gives false.
                if (0 < mc.Count)
                {
                    int modelNumber = 0;

                    // mc[0]はAdrenoの型番
                    if (int.TryParse(mc[0].ToString(), out modelNumber))
                    {
                        // 比較をして返す
                        return gpu.modelNumber < modelNumber;
                    }
                }

                return false;
            }
        }

        return false;
    }

    public struct GpuData
    {
        public string gpuName;
        public int modelNumber;

        public GpuData(string gpuName, int modelNumber)
        {
            this.gpuName = gpuName;
            this.modelNumber = modelNumber;
        }
    }
}
