/*
 * Contract for types exposing a read-only WPF ImageSource property.
 */
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace ImageProviders
{
    interface IImageProvider
    {
        ImageSource ImageSource { get; }
    }
}
