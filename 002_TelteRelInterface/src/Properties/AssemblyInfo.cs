using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("TelteRel.Tests")]
[assembly: TelteRel.Core.BaseTypes.ChartTypesRestration(typeof(App.ChartRegistration.CoreDataRegistration))]
