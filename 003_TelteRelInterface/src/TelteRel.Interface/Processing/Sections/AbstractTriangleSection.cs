/*
 * Base for every triangle section kind: the kind is fixed once by the derived constructor and is
 * read-only after that, while the triangle index is a public field that stays mutable.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Processing.Sections
{
    public abstract class AbstractTriangleSection
    {
        private readonly TriangleSectionType type;
        public TriangleSectionType Type {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return type;
            }
        }

        public int TriangleIndex;

        [MethodImpl (MethodImplOptions.NoInlining)]
        protected AbstractTriangleSection (TriangleSectionType type) {
            this.type = type;
        }
    }
}
