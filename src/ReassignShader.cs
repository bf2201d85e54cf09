using UnityEngine;


/// <summary>
/// Script para optimizar los shaders en in-game. Cuando abrimos una escena, todos los objetos que se
/// cargan con shaders, se "auto-optimizan". Para ello sólo hace falta ir cargando el shader que tuviera
/// el objeto al llamar al material del renderer.
/// </summary>

public class ReassignShader : MonoBehaviour
{
    void Awake()
    {
        if (GetComponent<MeshRenderer>() != null)
        {
            // Reading .material gives this renderer its own material instance. The shader is then
            // looked up again by its own name and reassigned. Shader.Find returns null for a name
            // it cannot find.
            GetComponent<MeshRenderer>().material.shader = Shader.Find(GetComponent<MeshRenderer>().material.shader.name);
        }

        if (GetComponent<SkinnedMeshRenderer>() != null)
        {
            GetComponent<SkinnedMeshRenderer>().material.shader = Shader.Find(GetComponent<SkinnedMeshRenderer>().material.shader.name);
        }
    }
}
