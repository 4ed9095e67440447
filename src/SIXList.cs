/// <summary>
/// Growable list whose backing array is open to the mesh code: buffer may be longer than size, so
/// a mesh can take the whole buffer without a copy. ToArray trims the buffer to size and returns it.
/// </summary>
public class SIXList<T>
{
	public T[]	buffer;
	public int	size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
	}

	public void Add(T item)
	{
		// Doubles the buffer when full (32 at first).
		if (null == buffer || size == buffer.Length)
		{
			T[] newBuffer = new T[(null == buffer) ? 32 : buffer.Length << 1];
			if (0 < size)
			{
				System.Array.Copy(buffer, newBuffer, size);
			}
			buffer = newBuffer;
		}

		buffer[size++] = item;
	}

	/// <summary>
	/// Keeps the buffer for reuse.
	/// </summary>
	public void Clear()
	{
		size = 0;
	}

	public T[] ToArray()
	{
		if (null == buffer || size != buffer.Length)
		{
			T[] newBuffer = new T[size];
			if (0 < size)
			{
				System.Array.Copy(buffer, newBuffer, size);
			}
			buffer = newBuffer;
		}

		return buffer;
	}
}
