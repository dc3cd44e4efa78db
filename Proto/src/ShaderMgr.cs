/*
 * Loads UI shaders and materials through ResMgr and sets material properties. Results arrive
 * through callbacks once ResMgr has loaded the asset, and each material is copied before it is
 * handed out.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class ShaderMgr : MgrSingleton<ShaderMgr>
{
    public enum EUIShaderName
    {
        UIGray,
        UIGlassBlur,
    }
    
    private void Awake()
    {
        GameFrame.Instance.MgrInitFinished();
        FinishInit();
    }

    public void GetUIShader(EUIShaderName name, System.Action<Shader> callback)
    {
        // "ui.shader" is looked up as ui.shader.bundle, and ResMgr reduces the path to the enum
        // name, for example UIGray.
        ResMgr.Instance.LoadAssetAsync<Shader>("ui.shader", "Assets/UI/Shader/" + name, (o) =>
        {
            callback?.Invoke(o);   
        });
    }

    public void CreateByUIMaterial(string name, System.Action<Material> callback = null)
    {
        ResMgr.Instance.LoadAssetAsync<Material>("ui.material", $"{name}", (o) =>
        {
            // The copy lets callers change properties without altering the material held by the
            // bundle.
            Material mat = new Material(o);
            callback?.Invoke(mat);
        });
    }

    public void SetColorProperty(Material mat, string name, Color value)
    {
        mat.SetColor(name, value);
    }

    public void SetFloatProperty(Material mat, string name, float value)
    {
        mat.SetFloat(name, value);
    }

    public void SetIntProperty(Material mat, string name, int value)
    {
        mat.SetInt(name, value);
    }

    public void SetVectorProperty(Material mat, string name, Vector4 value)
    {
        mat.SetVector(name, value);
    }

    public void SetTextureProperty(Material mat, string name, Texture value)
    {
        mat.SetTexture(name, value);   
    }
}
