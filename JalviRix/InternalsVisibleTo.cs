// The filling program's services (ObjectenLaag) are internal to its view models; the example and the tests call them
// as those view models do.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Examples")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Dh.Tests")]
