/*
 * Creates a directory link at junctionPoint that points to targetDir, first checking that the
 * target exists. On Unix it calls libc symlink and unlink directly; on other platforms it runs
 * cmd's mklink /J. A directory already at the link path makes Create throw unless overwrite is
 * set, and every failure is raised as an IOException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace CylaZo.DataProject
{
    /// <summary>
    /// Een directory verwijzing (junction point) naar een andere directory. Onder Windows een junction
    /// (mklink /J), elders een symbolische link.
    /// </summary>
    public static class JunctionPoint
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string doel, string pad);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlink(string pad);

        /// <summary>
        /// Een bestaande verwijzing of lege directory wordt alleen vervangen als overwrite gezet is.
        /// </summary>
        public static void Create(string junctionPoint, string targetDir, bool overwrite)
        {
            if (!Directory.Exists(targetDir))
            {
                throw new IOException("Doel directory bestaat niet: " + targetDir);
            }
            bool unix = Environment.OSVersion.Platform == PlatformID.Unix;
            if (Directory.Exists(junctionPoint))
            {
                if (!overwrite)
                {
                    throw new IOException("Directory bestaat al: " + junctionPoint);
                }
                // On Unix, unlink drops an existing link without touching its target; when that
                // fails, or off Unix, the non-recursive Directory.Delete throws for a non-empty
                // directory.
                if (!unix || unlink(junctionPoint) != 0)
                {
                    Directory.Delete(junctionPoint);
                }
            }
            // symlink needs the full path because a relative target would resolve from the link's
            // own directory.
            if (unix ? symlink(Path.GetFullPath(targetDir), junctionPoint) != 0 : !MaakJunctionWindows(junctionPoint, targetDir))
            {
                throw new IOException("Kan verwijzing " + junctionPoint + " naar " + targetDir + " niet maken");
            }
        }

        private static bool MaakJunctionWindows(string junctionPoint, string targetDir)
        {
            // mklink is built into cmd, hence "/c"; exit code 0 means the junction was made.
            var p = Process.Start(new ProcessStartInfo("cmd", "/c mklink /J \"" + junctionPoint + "\" \"" + targetDir + "\"") { UseShellExecute = false, CreateNoWindow = true });
            p.WaitForExit();
            return p.ExitCode == 0;
        }
    }
}
