using UnityEngine;

/// <summary>
/// Shader lookup with a fallback: the project's own shaders may be missing from the build, in
/// which case a built-in shader of the same kind is used.
/// </summary>
public static class LShaderUtil
{
	/// <summary>
	/// Kind of shader to fall back to.
	/// </summary>
	public enum EN_BACKSHADER
	{
		DIFFUSE,		//不透明
		TRANSPARENT,	//半透明
	}

	public static Shader MakeShader(string name, EN_BACKSHADER back)
	{
		Shader shader = Shader.Find(name);
		if (shader != null)
			return shader;
		LUtil.LogWarning("shader not found: " + name + ", use " + back);
		return Shader.Find(back == EN_BACKSHADER.TRANSPARENT ? "Transparent/Diffuse" : "Diffuse");
	}
}
