// The point-cloud module is entered through its internal Module1 functions, which the host's native side
// calls; the example and the tests call them the same way.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Examples")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Dh.Tests")]
