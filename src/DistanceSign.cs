/*
 * Shows a distance of up to three digits, one sprite per digit, and leaves leading zeros blank.
 */
using UnityEngine;

public class DistanceSign : MonoBehaviour
{
	public SpriteRenderer m_Digit_1;

	public SpriteRenderer m_Digit_2;

	public SpriteRenderer m_Digit_3;

	public Sprite[] m_Numbers;

	public void SetDistance(int dist)
	{
		// m_Numbers needs a sprite for each digit 0 to 9. For 47, ones is 7, tens is 4 and
		// hundreds is 0, so Digit_1 is blank; 1000 or more shows only the last three digits.
		int ones = dist % 10;
		dist /= 10;
		int tens = dist % 10;
		dist /= 10;
		int hundreds = dist % 10;
		m_Digit_3.sprite = m_Numbers[ones];
		if (tens > 0 || hundreds > 0)
		{
			m_Digit_2.sprite = m_Numbers[tens];
		}
		else
		{
			m_Digit_2.sprite = null;
		}
		if (hundreds > 0)
		{
			m_Digit_1.sprite = m_Numbers[hundreds];
		}
		else
		{
			m_Digit_1.sprite = null;
		}
	}

	public void OnDespawn()
	{
		// Clears the static next-sign reference when this sign despawns.
		GraphicsLayer.m_NextDistanceSign = null;
	}
}
