/*
 * Applies a tint parameter set from TimeOfDayManager to every child SpriteRenderer each frame, and
 * to one shared material if one is assigned. Start looks up the shader property IDs and creates
 * one MaterialPropertyBlock per renderer. Update splits the current tint into a colour vector and
 * a saturation value, then writes both.
 */
using UnityEngine;

public class ApplySmartTinting : MonoBehaviour
{
	public int TinterIndex;

	public SmartTintParams TintingParams;

	private int SaturationID;

	private int TexLerpID;

	private int MainTexID;

	private SpriteRenderer[] m_arrRenderers;

	public Material m_Material;

	private MaterialPropertyBlock[] m_MatPropertyBlocks;

	public Texture2D m_OverrideTexture;

	private void Start()
	{
		SaturationID = Shader.PropertyToID("_Saturation");
		TexLerpID = Shader.PropertyToID("_TexLerp");
		MainTexID = Shader.PropertyToID("_MainTex");
		// TinterIndex must be a valid index into arrTintParams.
		TintingParams = TimeOfDayManager.instance.arrTintParams[TinterIndex];
		m_arrRenderers = GetComponentsInChildren<SpriteRenderer>();
		m_MatPropertyBlocks = new MaterialPropertyBlock[m_arrRenderers.Length];
		for (int i = 0; i < m_arrRenderers.Length; i++)
		{
			m_MatPropertyBlocks[i] = new MaterialPropertyBlock();
			// Each block starts from the renderer's existing properties, because SetPropertyBlock
			// in Update replaces the renderer's whole block.
			m_arrRenderers[i].GetPropertyBlock(m_MatPropertyBlocks[i]);
		}
	}

	private void Update()
	{
		Vector4 curParams = TintingParams.m_CurParams;
		// The w channel holds saturation. It is split off and w is set to 1 for _TexLerp, so (0.8,
		// 0.7, 0.6, 0.5) becomes _TexLerp (0.8, 0.7, 0.6, 1) and _Saturation 0.5.
		float saturation = curParams.w;
		curParams.w = 1f;
		if (m_OverrideTexture != null)
		{
			for (int i = 0; i < m_arrRenderers.Length; i++)
			{
				m_MatPropertyBlocks[i].SetVector(TexLerpID, curParams);
				m_MatPropertyBlocks[i].SetFloat(SaturationID, saturation);
				m_MatPropertyBlocks[i].SetTexture(MainTexID, m_OverrideTexture);
				m_arrRenderers[i].SetPropertyBlock(m_MatPropertyBlocks[i]);
			}
		}
		else
		{
			for (int j = 0; j < m_arrRenderers.Length; j++)
			{
				m_MatPropertyBlocks[j].SetVector(TexLerpID, curParams);
				m_MatPropertyBlocks[j].SetFloat(SaturationID, saturation);
				m_arrRenderers[j].SetPropertyBlock(m_MatPropertyBlocks[j]);
			}
		}
		if (m_Material != null)
		{
			m_Material.SetVector(TexLerpID, curParams);
			m_Material.SetFloat(SaturationID, saturation);
		}
	}

	private void OnDestroy()
	{
		if (m_Material)
		{
			// Resets the material to an all-ones tint and saturation 1, so it does not keep the
			// last tint once this component is gone.
			m_Material.SetVector(TexLerpID, new Vector4(1f, 1f, 1f, 1f));
			m_Material.SetFloat(SaturationID, 1f);
		}
	}
}
