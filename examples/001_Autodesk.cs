using System;
using System.IO;

namespace Examples
{
    /// <summary>
    /// PointCloud SRC.xyz|SRC.las DST.isd [OUT.xyz|OUT.las [EPSG]]: checks SRC as the native import does, imports
    /// it through a codec into DST (in EPSG when given), reports the extent and EPSG code, tags the upper half of the points and saves
    /// them to DST.upper.isd, and exports DST to OUT.
    /// </summary>
    public static class PointCloud
    {
        public static unsafe void Run(string[] args)
        {
            string src = args[0], dst = args[1], ext = Path.GetExtension(src).TrimStart('.').ToLowerInvariant();
            fixed (char* s = src, d = dst, name = "Dh " + ext, e = ext, upper = dst + ".upper.isd", tag = "upper half")
            {
                Console.WriteLine("prepare import: " + Module1.PrepareImportFile(s, d));
                Module1.ProcessRemove(d);
                Module1.AddCodecInfo(name, e, e, true, true, false, false);
                Console.WriteLine("codec import: " + Module1.CODECImport(s, d, true, name, e, false, args.Length > 3 ? uint.Parse(args[3]) : 0, false));
                uint handle = Module1.OpenISDFile(d);
                if (handle == 0)
                {
                    Console.WriteLine("cannot open " + dst);
                    return;
                }
                double* min = stackalloc double[3], max = stackalloc double[3];
                ulong count;
                uint levels;
                Module1.getExtent(handle, min, max, &count, &levels, null, null);
                Console.WriteLine($"{count} points, {levels} level(s), EPSG {Module1.getEPSGCode(handle)}, x {min[0]}..{max[0]}, y {min[1]}..{max[1]}, z {min[2]}..{max[2]}");
                double half = (min[2] + max[2]) / 2;
                Console.WriteLine("tag upper half: " + Module1.tagElevation(handle, &half, &max[2], tag));
                Console.WriteLine("save tagged: " + Module1.saveAs(handle, upper, IPointCloudDataFile.selType.emsInside));
                Module1.CloseISDFile(handle);
                if (args.Length > 2)
                    fixed (char* o = args[2])
                        Console.WriteLine("export: " + Module1.PrepareExportFile(d, o) + ", " + Module1.Export(d, o, false));
            }
        }
    }
}
