using System;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;

namespace TelteRel.Interface.DataReaders
{
    /// <summary>
    /// Предоставлет им-но фиксированный массив позиций и масок. Интерфейсом изменяются какие именно точки (отрезок) отрисовываются
    /// </summary>
    public class DefaultPositionMaskDataReader : PositionMaskDataReader
    {
        private readonly Vector3F[] positions;
        private readonly VertexMask[] vertexMasks;

        public DefaultPositionMaskDataReader(Vector3F[] positions)
        {
            this.positions = positions ?? throw new NullReferenceException(nameof(positions));
        }

        public DefaultPositionMaskDataReader(Vector3F[] positions, VertexMask[] vertexMasks)
        {
            if(positions == null) throw new NullReferenceException(nameof(positions));
            if(vertexMasks == null) throw new NullReferenceException(nameof(vertexMasks));
            if(positions.Length != vertexMasks.Length) throw new ArgumentException();

            this.positions = positions;
            this.vertexMasks = vertexMasks;
        }

        public Vector3F[] GetPositions() => positions;

        /// <summary> Изменяет DrawRegion, механизмом оповещения изменений. Не валидирует входное значение </summary>
        public void SetDrawRegion(DrawRegion drawRegion)
        {
            OnDataChanged(new DrawRegionWriter(drawRegion));
        }
        
        /// <summary>
        /// Вызывается при первоначальной загрузке графа. Нужнён, чтобы задать области видимости, и вообще
        /// Процедура обнавления всех данных есть перезаписывания их 
        /// </summary>
        public override void InitializeResources(IPositionMaskDataReaderUpdater updater)
        {
            if(positions.Length == 0) return;

            updater.SetDrawRegion(new DrawRegion(0, positions.Length));

            updater.PositionsWriter.SetCapacity(positions.Length);
            updater.PositionsWriter.UpdateResource(positions);
            
            if (vertexMasks != null)
            {
                updater.VertexMaskWriter.SetCapacity(positions.Length);
                updater.VertexMaskWriter.UpdateResource(vertexMasks);
            }
        }
    }

    internal class DrawRegionWriter : IPositionMaskDataWriter
    {
        private readonly DrawRegion drawRegion;

        public DrawRegionWriter(DrawRegion drawRegion)
        {
            this.drawRegion = drawRegion;
        }

        public void Write(IPositionMaskDataReaderUpdater updater)
        {
            updater.SetDrawRegion(drawRegion);
        }
    }
}
