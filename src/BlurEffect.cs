using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Blur")]
public class BlurEffect : MonoBehaviour
{
    private const string _BLUR_MAT_STRING = "Shader \"BlurConeTap\" {\r\n" +
"        Properties { _MainTex (\"\", any) = \"\" {} }\r\n" +
"        SubShader {\r\n" +
"                Pass {\r\n" +
"                        ZTest Always Cull Off ZWrite Off Fog { Mode Off }\r\n" +
"                        SetTexture [_MainTex] {constantColor (0,0,0,0.25) combine texture * constant alpha}\r\n" +
"                        SetTexture [_MainTex] {constantColor (0,0,0,0.25) combine texture * constant + previous}\r\n" +
"                        SetTexture [_MainTex] {constantColor (0,0,0,0.25) combine texture * constant + previous}\r\n" +
"                        SetTexture [_MainTex] {constantColor (0,0,0,0.25) combine texture * constant + previous}\r\n" +
"                }\r\n" +
"        }\r\n" +
"        Fallback off\r\n" +
"}";

    public int iterations = 3;
    public float blurSpread = 0.6f;

    private static Material m_Material = null;
    protected static Material _material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(_BLUR_MAT_STRING);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
                m_Material.shader.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    protected void OnDisable()
    {
        if (!_material)
            return;

        DestroyImmediate(_material.shader);
        DestroyImmediate(_material);
    }

    protected void Start()
    {
        if (SystemInfo.supportsImageEffects && _material.shader.isSupported)
            return;

        enabled = false;
    }

    public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
    {
        float off = 0.5f + iteration * blurSpread;
        Graphics.BlitMultiTap(source, dest, _material,
                              new Vector2(-off, -off),
                              new Vector2(-off, off),
                              new Vector2(off, off),
                              new Vector2(off, -off)
                             );
    }

    private static void _DownSample4X(RenderTexture source, RenderTexture dest)
    {
        float off = 1.0f;
        Graphics.BlitMultiTap(source, dest, _material,
                              new Vector2(-off, -off),
                              new Vector2(-off, off),
                              new Vector2(off, off),
                              new Vector2(off, -off)
                             );
    }

    // Called by the camera to apply the image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        int rtW = source.width / 4;
        int rtH = source.height / 4;
        RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);
        RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0);

        // Copy source to the 4x4 smaller texture.
        _DownSample4X(source, buffer);

        // Blur the small texture
        bool oddEven = true;
        for (int i = 0; i < iterations; i++)
        {
            if (oddEven)
                FourTapCone(buffer, buffer2, i);
            else
                FourTapCone(buffer2, buffer, i);
            oddEven = !oddEven;
        }
        Graphics.Blit(oddEven ? buffer : buffer2, destination);

        RenderTexture.ReleaseTemporary(buffer);
        RenderTexture.ReleaseTemporary(buffer2);
    }
}
