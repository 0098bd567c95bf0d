using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("TelteRel.Tests")]
