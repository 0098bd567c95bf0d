namespace TelteRel.Interface.Data
{
    public struct IndexedTriangle
    {
        public int Index0;

        public int Index1;

        public int Index2;

        public IndexedTriangle(int index0, int index1, int index2)
        {
            Index0 = index0;
            Index1 = index1;
            Index2 = index2;
        }
    }
}
