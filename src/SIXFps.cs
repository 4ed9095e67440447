/// <summary>
/// Frames counted over each whole second; GetFPS gives the count of the last full second.
/// </summary>
public class SIXFps
{
	float	m_fTime		= 0.0f;
	int		m_nFrame	= 0;
	int		m_nFPS		= 0;

	public void Update(float fDeltaTime)
	{
		++m_nFrame;
		m_fTime += fDeltaTime;
		if (1.0f <= m_fTime)
		{
			m_nFPS		= m_nFrame;
			m_nFrame	= 0;
			m_fTime		-= 1.0f;
		}
	}

	public int GetFPS()
	{
		return m_nFPS;
	}
}
