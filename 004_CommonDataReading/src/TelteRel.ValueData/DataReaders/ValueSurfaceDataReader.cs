/*
 * Abstract base for readers that fill surface buffers (positions, normals, values, indices,
 * wireframe indices, vertex masks) through the writers passed to InitializeResources. Subclasses
 * set the three counts through protected setters, each of which rejects values of zero or less,
 * ignores an unchanged value, and otherwise stores it and raises its own event; OnDataChanged
 * hands a data writer to DataChanged subscribers.
 */
using TelteRel.Interface.DataReaders;
using System;
namespace TelteRel.ValueData.DataReaders
{
public abstract class ValueSurfaceDataReader : IDataReader<IValueSurfaceDataWriter>
{
public event DataChangedDelegate<IValueSurfaceDataWriter> DataChanged;

public abstract void InitializeResources(
            IResourceWriter1D positionsWriter,
            IResourceWriter1D normalWriter,
            IResourceWriter1D valueWriter,
            IResourceWriter1D indexWriter,
            IResourceWriter1D wireframeIndexWriter,
            IResourceWriter1D vertexMasksWriter);

/// <summary>
/// The counts start at zero, which the setters never accept, so the first valid assignment always
/// raises its event.
/// </summary>
private int numberOfVertices;
private int numberOfIndices;
private int numberOfWireframeIndices;

public event EventHandler VertexCountChanged;

public event EventHandler IndexCountChanged;

public event EventHandler WireframeIndexCountChanged;

/// <summary>
/// If nothing is subscribed, the call does nothing.
/// </summary>
protected void OnDataChanged(IValueSurfaceDataWriter dataWriter) => DataChanged?.Invoke(this, dataWriter);

public int VertexCount
{
get => numberOfVertices;
protected set
{
if (value <= 0)
{
throw new ArgumentException("Number of Vertices must be greater than zero.");
}

// Assigning 5 twice raises VertexCountChanged once.
if (numberOfVertices == value)
{
return;
}

numberOfVertices = value;
VertexCountChanged?.Invoke(this, EventArgs.Empty);
}
}

public int IndexCount
{
get => numberOfIndices;
protected set
{
if (value <= 0)
{
throw new ArgumentException("Number of Indices must be greater than zero.");
}

if (numberOfIndices == value)
{
return;
}

numberOfIndices = value;
IndexCountChanged?.Invoke(this, EventArgs.Empty);
}
}

public int WireframeIndexCount
{
get => numberOfWireframeIndices;
protected set
{
if (value <= 0)
{
throw new ArgumentException("Number of Indices must be greater than zero.");
}

    if (numberOfWireframeIndices == value)
    {
        return;
    }

    numberOfWireframeIndices = value;
    WireframeIndexCountChanged?.Invoke(this, EventArgs.Empty);
}
}

public override string ToString() => $"Vertex count: {VertexCount}";
}
}
