/*
 * Declares two distinct Guid identifiers, Empty and Empty2, which the type initializer sets once.
 */
using System;

namespace GalreLin
{
    public class GEBKM
    {
        public static readonly Guid Empty = new Guid("ee2d42b1-2427-45ff-adbf-221b93f6bfe1");
        public static readonly Guid Empty2 = new Guid("a4b15ef8-c33b-4b30-89d7-ee450aac81b5");
    }
}
