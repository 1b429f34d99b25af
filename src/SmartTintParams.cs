using UnityEngine;

public class SmartTintParams : MonoBehaviour
{
    //order is: morning, midday, twilight, night
    public Vector4[] m_arrParams;

	public Vector4 m_CurParams;

	public bool m_IgnoreGlobalSettings;

	public bool m_IgnoreThunder;

    /// <summary>
    /// Blends the four time-of-day tints, then applies global, death-fade and game-start
    /// multipliers in that order.
    /// </summary>
    public void Update()
    {
        if (m_arrParams == null || m_arrParams.Length != 4)
        {
            UnityEngine.Debug.LogError("Must have 4 parameters for SmartTintParams (for 4 times of day)");
            return;
        }

		float timeOfDay = TimeOfDayManager.instance.CurTimeOfDay;

        // This is not clamped like Sky, so at 3.5 it blends night into morning (index 0) with t =
        // 0.5.
        int lowTimeOfDay = Mathf.FloorToInt(timeOfDay) % 4;
        int highTimeOfDay = Mathf.CeilToInt(timeOfDay) % 4;

        float t = timeOfDay - lowTimeOfDay;

        m_CurParams = Vector4.Lerp(m_arrParams[lowTimeOfDay], m_arrParams[highTimeOfDay], t);

		if (!m_IgnoreGlobalSettings)
		{
			// Thunder-free coefficients are used by targets that should not flash.
			if (m_IgnoreThunder)
			{
				m_CurParams.x *= TimeOfDayManager.instance.m_GlobalBrightnessCoeff_NoThunder;
				m_CurParams.y *= TimeOfDayManager.instance.m_GlobalBrightnessCoeff_NoThunder;
				m_CurParams.z *= TimeOfDayManager.instance.m_GlobalBrightnessCoeff_NoThunder;
				m_CurParams.w *= TimeOfDayManager.instance.m_GlobalSaturationCoeff_NoThunder;
			}
			else
			{
				m_CurParams.x *= TimeOfDayManager.instance.m_GlobalBrightnessCoeff;
				m_CurParams.y *= TimeOfDayManager.instance.m_GlobalBrightnessCoeff;
				m_CurParams.z *= TimeOfDayManager.instance.m_GlobalBrightnessCoeff;
				m_CurParams.w *= TimeOfDayManager.instance.m_GlobalSaturationCoeff;
			}

		}


		//make the colors slowly fade back once you come back from a death scenario
		if (TimeOfDayManager.instance.m_TimeSinceDeath > 0f)
		{
			const float fGrayFadePerSecond = 0.3f; //from grayscale
			const float fSatFadePerSecond = 0.5f; //to regular old saturation

			// The timer runs only while the toad is dead, so behind the end screen brightness
			// falls from full to 0 over about 3.3 seconds and saturation over 2 seconds.
			float grayRatio = Mathf.Clamp01(1.0f - TimeOfDayManager.instance.m_TimeSinceDeath * fGrayFadePerSecond);
			float satValue = Mathf.Clamp01(1.0f - TimeOfDayManager.instance.m_TimeSinceDeath * fSatFadePerSecond);

			m_CurParams.x *= grayRatio;
			m_CurParams.y *= grayRatio;
			m_CurParams.z *= grayRatio;

			m_CurParams.w *= satValue;
		}

		//start whenever 
		float timeSinceStart = Frog.instance.GetTimeSinceStartOfGame();
		if (timeSinceStart < 1f / 3f)//fade will take 1/3 of second
		{
			// Fades RGB in from black over the first third of a second, and leaves saturation as
			// it is.
			float multiplier = timeSinceStart * 3f;
			m_CurParams.x *= multiplier;
			m_CurParams.y *= multiplier;
			m_CurParams.z *= multiplier;
		}
    }
}
