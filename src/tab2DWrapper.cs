using UnityEngine;

/// <summary>
/// A width x height grid kept in one flat array, which Unity can serialize where it cannot a 2D
/// array; closed generics are serialized through a [Serializable] subclass.
/// </summary>
[System.Serializable]
public class tab2DWrapper<T>
{
	[SerializeField] private T[] tab;
	[SerializeField] private int m_width;
	[SerializeField] private int m_height;

	public tab2DWrapper(int width, int height)
	{
		m_width = width;
		m_height = height;
		tab = new T[width * height];
	}

	public int width { get { return m_width; } }
	public int height { get { return m_height; } }

	public T this[int x, int y]
	{
		get { return tab[y * m_width + x]; }
		set { tab[y * m_width + x] = value; }
	}
}
