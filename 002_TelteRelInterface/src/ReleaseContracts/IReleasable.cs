/*
 * Contract for objects that give up what they hold through an explicit Release call.
 */
namespace ReleaseContracts
{
    internal interface IReleasable
    {
        void Release();
    }
}
