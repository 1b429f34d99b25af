/*
 * Builds a 4x4 colour matrix each frame from the tint, hue, saturation and scale settings, and
 * sends it as _colorTransform to every material in TintedMaterials. CreateMatrix picks an order of
 * static helper steps. Each step right-multiplies mat by a small matrix and also returns the
 * result. m_Amount blends each setting between its neutral value at 0 and its full value at 1, and
 * m_Override forces identity.
 */
using System;
using UnityEngine;

public class ColorTransformMatrix : MonoBehaviour
{
	/// <summary>
	/// These luminance weights are shared by LumMatrix, SaturateMat and HueRotate, and they sum to
	/// 1.
	/// </summary>
	private const float RLUM = 0.38f;

	private const float GLUM = 0.6f;

	private const float BLUM = 0.02f;

	private const float Sqrt2 = 1.41421354f;

	private const float Sqrt3 = 1.7320508f;

	public Material[] TintedMaterials;

	public Color m_TintColor = new Color(1f, 1f, 1f);

	public float m_Scale = 1f;

	/// <summary>
	/// A negative hue turns off hue rotation. In colorize mode it also chooses the tint-colour
	/// branch over the hue branch.
	/// </summary>
	public float m_Hue = -1f;

	public float m_Saturate = 1f;

	private Matrix4x4 m_TotalTransform = Matrix4x4.identity;

	public bool m_Override;

	public bool m_Colorize;

	public float m_Amount = 1f;

	private void Update()
	{
		CreateMatrix();
		for(int i = 0; i < TintedMaterials.Length; i++)
		{ 
			TintedMaterials[i].SetMatrix("_colorTransform", m_TotalTransform);
		}
	}

	private void CreateMatrix()
	{
		float amount = m_Amount;
		Matrix4x4 mat = Matrix4x4.identity;
		// Override is checked before anything else, so no other setting has any effect while it is
		// on.
		if (m_Override)
		{
			m_TotalTransform = mat;
			return;
		}
		if (m_Colorize)
		{
			if (m_Hue < 0f)
			{
				// At amount 1, LumMatrix fills row 0 with RLUM, row 1 with GLUM and row 2 with
				// BLUM, and the tint colour is applied after it.
				LumMatrix(ref mat, amount);
				Color color = Color.Lerp(Color.white, m_TintColor, amount);
				ScaleMatrix(ref mat, color.r, color.g, color.b);
				SaturateMat(ref mat, m_Saturate * amount + (1f - amount));
				// Each setting moves from its neutral value by amount: m_Scale 0 at amount 0.5
				// gives 0.5.
				float scale = m_Scale * amount + (1f - amount);
				ScaleMatrix(ref mat, scale, scale, scale);
			}
			else
			{
				LumMatrix(ref mat, amount);
				// The hue branch scales green and blue by up to half before rotating, so amount 1
				// gives (1, 0.5, 0.5).
				ScaleMatrix(ref mat, 1f, 1f - 0.5f * amount, 1f - 0.5f * amount);
				HueRotate(ref mat, m_Hue * amount);
				float scale = m_Scale * amount + (1f - amount);
				ScaleMatrix(ref mat, scale, scale, scale);
				SaturateMat(ref mat, m_Saturate * amount + (1f - amount));
			}
		}
		else
		{
			Color color = Color.Lerp(Color.white, m_TintColor, amount);
			// Outside colorize mode, only a positive hue rotates, so both 0 and -1 skip the
			// rotation.
			if (m_Hue > 0f)
			{
				HueRotate(ref mat, m_Hue * amount);
			}
			ScaleMatrix(ref mat, color.r, color.g, color.b);
			SaturateMat(ref mat, m_Saturate * amount + (1f - amount));
			float scale = m_Scale * amount + (1f - amount);
			ScaleMatrix(ref mat, scale, scale, scale);
		}
		m_TotalTransform = mat;
	}

	public static Matrix4x4 ScaleMatrix(ref Matrix4x4 mat, float rscale, float gscale, float bscale)
	{
		Matrix4x4 identity = Matrix4x4.identity;
		identity[0, 0] = rscale;
		identity[1, 1] = gscale;
		identity[2, 2] = bscale;
		// Every helper right-multiplies, so call order in CreateMatrix sets the order in which the
		// steps combine.
		mat *= identity;
		return mat;
	}

	public static Matrix4x4 LumMatrix(ref Matrix4x4 mat, float Amount = 1f)
	{
		// default(Matrix4x4) is all zeros, so every element, including row 3, is set explicitly.
		Matrix4x4 lumMat = default(Matrix4x4);
		// Each diagonal entry blends from 1 toward its weight by Amount, so Amount 0.5 gives 1 -
		// 0.62 * 0.5 = 0.69.
		lumMat[0, 0] = 1f + (RLUM - 1f) * Amount;
		lumMat[0, 1] = RLUM * Amount;
		lumMat[0, 2] = RLUM * Amount;
		lumMat[0, 3] = 0f;
		lumMat[1, 0] = GLUM * Amount;
		lumMat[1, 1] = 1f + (GLUM - 1f) * Amount;
		lumMat[1, 2] = GLUM * Amount;
		lumMat[1, 3] = 0f;
		lumMat[2, 0] = BLUM * Amount;
		lumMat[2, 1] = BLUM * Amount;
		lumMat[2, 2] = 1f + (BLUM - 1f) * Amount;
		lumMat[2, 3] = 0f;
		lumMat[3, 0] = 0f;
		lumMat[3, 1] = 0f;
		lumMat[3, 2] = 0f;
		lumMat[3, 3] = 1f;
		mat *= lumMat;
		return mat;
	}

	public static Matrix4x4 SaturateMat(ref Matrix4x4 mat, float sat)
	{
		Matrix4x4 satMat = default(Matrix4x4);
		// At sat 1 this is identity, and at sat 0 each row holds a single luminance weight; values
		// above 1 push away from that.
		satMat[0, 0] = (1f - sat) * RLUM + sat;
		satMat[0, 1] = (1f - sat) * RLUM;
		satMat[0, 2] = (1f - sat) * RLUM;
		satMat[0, 3] = 0f;
		satMat[1, 0] = (1f - sat) * GLUM;
		satMat[1, 1] = (1f - sat) * GLUM + sat;
		satMat[1, 2] = (1f - sat) * GLUM;
		satMat[1, 3] = 0f;
		satMat[2, 0] = (1f - sat) * BLUM;
		satMat[2, 1] = (1f - sat) * BLUM;
		satMat[2, 2] = (1f - sat) * BLUM + sat;
		satMat[2, 3] = 0f;
		satMat[3, 0] = 0f;
		satMat[3, 1] = 0f;
		satMat[3, 2] = 0f;
		satMat[3, 3] = 1f;
		mat *= satMat;
		return mat;
	}

	public static Matrix4x4 OffsetMat(ref Matrix4x4 mat, float roffset, float goffset, float boffset)
	{
		Matrix4x4 identity = Matrix4x4.identity;
		// The offsets go in row 3, columns 0 to 2.
		identity[3, 0] = roffset;
		identity[3, 1] = goffset;
		identity[3, 2] = boffset;
		mat *= identity;
		return mat;
	}

	public static Matrix4x4 xrotateMat(ref Matrix4x4 mat, float rs, float rc)
	{
		Matrix4x4 identity = Matrix4x4.identity;
		// rs and rc are the sine and cosine of the angle; this rotation leaves index 0 untouched.
		identity[1, 1] = rc;
		identity[1, 2] = rs;
		identity[2, 1] = -rs;
		identity[2, 2] = rc;
		mat *= identity;
		return mat;
	}

	public static Matrix4x4 yrotateMat(ref Matrix4x4 mat, float rs, float rc)
	{
		Matrix4x4 identity = Matrix4x4.identity;
		identity[0, 0] = rc;
		identity[0, 2] = -rs;
		identity[2, 0] = rs;
		identity[2, 2] = rc;
		mat *= identity;
		return mat;
	}

	public static Matrix4x4 zrotateMat(ref Matrix4x4 mat, float rs, float rc)
	{
		Matrix4x4 identity = Matrix4x4.identity;
		identity[0, 0] = rc;
		identity[0, 1] = rs;
		identity[1, 0] = -rs;
		identity[1, 1] = rc;
		mat *= identity;
		return mat;
	}

	public static Matrix4x4 zshearMat(ref Matrix4x4 mat, float dx, float dy)
	{
		Matrix4x4 identity = Matrix4x4.identity;
		identity[0, 2] = dx;
		identity[1, 2] = dy;
		mat *= identity;
		return mat;
	}

	public static Matrix4x4 SimpleHueRotate(ref Matrix4x4 mat, float rot)
	{
		float rs = 1f / Sqrt2;
		float rc = 1f / Sqrt2;
		// Two fixed rotations, 45 degrees about x and then one with sine -1/√3 about y, come
		// before the z rotation and are undone in reverse order after it.
		xrotateMat(ref mat, rs, rc);
		float rs2 = -1f / Sqrt3;
		float rc2 = Sqrt2 / Sqrt3;
		yrotateMat(ref mat, rs2, rc2);
		float rs3 = (float)Math.Sin(rot * Mathf.Deg2Rad);
		float rc3 = (float)Math.Cos(rot * Mathf.Deg2Rad);
		zrotateMat(ref mat, rs3, rc3);
		yrotateMat(ref mat, -rs2, rc2);
		xrotateMat(ref mat, -rs, rc);
		return mat;
	}

	public static Matrix4x4 HueRotate(ref Matrix4x4 mat, float rot)
	{
		Matrix4x4 identity = Matrix4x4.identity;
		float rs = 1f / Sqrt2;
		float rc = 1f / Sqrt2;
		xrotateMat(ref identity, rs, rc);
		float rs2 = -1f / Sqrt3;
		float rc2 = Sqrt2 / Sqrt3;
		yrotateMat(ref identity, rs2, rc2);
		Vector3 lum = new Vector3(RLUM, GLUM, BLUM);
		Vector3 tiltedLum = identity.transpose * lum;
		// dx and dy are the x/z and y/z ratios of the luminance weights after the two fixed
		// rotations. The shear they build is applied before the z rotation and removed after it.
		float dx = tiltedLum.x / tiltedLum.z;
		float dy = tiltedLum.y / tiltedLum.z;
		zshearMat(ref identity, dx, dy);
		float rs3 = (float)Math.Sin(rot * Mathf.Deg2Rad);
		float rc3 = (float)Math.Cos(rot * Mathf.Deg2Rad);
		zrotateMat(ref identity, rs3, rc3);
		zshearMat(ref identity, -dx, -dy);
		yrotateMat(ref identity, -rs2, rc2);
		xrotateMat(ref identity, -rs, rc);
		// Unlike SimpleHueRotate, the chain is built on a fresh identity and applied to mat in a
		// single multiplication.
		mat *= identity;
		return mat;
	}
}
