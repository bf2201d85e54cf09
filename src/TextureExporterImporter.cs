/*
 * Rebuilds a mesh's materials at runtime so baked lightmap shadows show through a custom shader.
 * GetMyLightMapData reads the renderer's lightmap index, its scale-offset, and each shared
 * material's textures and main tiling into serialized fields. SetMyLightMapData later uses those
 * fields to create one new material per entry and assign the set to the renderer. Awake runs
 * SetMyLightMapData and then LoadParameters, and mat holds only the material created last, so the
 * parameter, save and render-queue methods affect that one material.
 */
using UnityEngine;

public class TextureExporterImporter : MonoBehaviour
{
    public Texture myLightMap;
    public float shadowIntensity;
    public float shadowOffset;
    public float shadowPower;

    public Texture[] myNormalMap;
    public float bumpIntensity;

    public Texture[] myEmisionMap;
    public float emissionIntensity;

    public Texture[] mainTexture;
    [HideInInspector]
    public int myLightMapID;
    [HideInInspector]
    public float shadowTilingX;
    [HideInInspector]
    public float shadowTilingY;
    [HideInInspector]
    public float shadowOffsetX;
    [HideInInspector]
    public float shadowOffsetY;
    [HideInInspector]
    public float[] mainTilingX;
    [HideInInspector]
    public float[] mainTilingY;
    [HideInInspector]
    public float[] mainOffsetX;
    [HideInInspector]
    public float[] mainOffsetY;
    public string path;
    private Material mat;
    private MeshRenderer myMeshRenderer;
    public bool renderQueue;

    /// <summary>
    /// Lightmaps are loaded from Resources as path + prefix + index + suffix: with path
    /// "Lightmaps/" and index 2 that is "Lightmaps/Lightmap-2_comp_light".
    /// </summary>
    private string lightmapPrefix = "Lightmap-";
    private string lightmapSuffix = "_comp_light";
    private string extension = ".exr";
    private void Awake()
    {
        SetMyLightMapData();
        LoadParameters();

        // Both here and in LoadParameters, true selects queue 3000 (Transparent) and false selects
        // 2000 (Geometry).
        if(mat!=null)
        {
            if (renderQueue)
            {
                mat.renderQueue = 3000;
            }
            else
            {
                mat.renderQueue = 2000;
            }
        }
    }

    //This function is used to dinamically get the lightmap data while you are testing it in play mode and where the scene lightmaps are loaded
    public void GetMyLightMapData()
    {
        myMeshRenderer = GetComponent<MeshRenderer>();
        //Here i save all the textures and attributes from the original material.
        if (myMeshRenderer.lightmapIndex != -1)
        {
            myLightMapID = myMeshRenderer.lightmapIndex ;
        }
        // lightmapScaleOffset packs scale in x,y and offset in z,w. For example, (0.5, 0.5, 0.25,
        // 0) maps the mesh onto a half-by-half region shifted right by 0.25.
        shadowTilingX = myMeshRenderer.lightmapScaleOffset.x;
        shadowTilingY = myMeshRenderer.lightmapScaleOffset.y;
        shadowOffsetX = myMeshRenderer.lightmapScaleOffset.z;
        shadowOffsetY = myMeshRenderer.lightmapScaleOffset.w;
        myLightMap = (Texture)Resources.Load(path+lightmapPrefix+myLightMapID+ lightmapSuffix, typeof(Texture));
        // All seven arrays are sized to the material count so SetMyLightMapData can index them in
        // parallel by material slot.
        mainTexture = new Texture[myMeshRenderer.sharedMaterials.Length];
        myNormalMap = new Texture[myMeshRenderer.sharedMaterials.Length];
        myEmisionMap = new Texture[myMeshRenderer.sharedMaterials.Length];
        mainTilingX = new float[myMeshRenderer.sharedMaterials.Length];
         mainTilingY = new float[myMeshRenderer.sharedMaterials.Length];
         mainOffsetX = new float[myMeshRenderer.sharedMaterials.Length];
         mainOffsetY = new float[myMeshRenderer.sharedMaterials.Length];
        for (int i = 0; i < myMeshRenderer.sharedMaterials.Length; i++)
        {
            mainTexture[i] = myMeshRenderer.sharedMaterials[i].mainTexture;
            if (myMeshRenderer.sharedMaterials[i].HasProperty("_BumpMap"))
            {
                myNormalMap[i] = myMeshRenderer.sharedMaterials[i].GetTexture("_BumpMap");
            }
            if (myMeshRenderer.sharedMaterials[i].HasProperty("_EmissionTex"))
            {
                myEmisionMap[i] = myMeshRenderer.sharedMaterials[i].GetTexture("_EmissionTex");
          
            }
            mainTilingX[i] = myMeshRenderer.sharedMaterials[i].GetTextureScale("_MainTex").x;
            mainTilingY[i] = myMeshRenderer.sharedMaterials[i].GetTextureScale("_MainTex").y;
            mainOffsetX[i] = myMeshRenderer.sharedMaterials[i].GetTextureOffset("_MainTex").x;
            mainOffsetY[i] = myMeshRenderer.sharedMaterials[i].GetTextureOffset("_MainTex").y;
        }
    }

    //This function is used to dinamically set the lightmap data while you are testing it in play mode.
    public void SetMyLightMapData()
    {
        // The loop length comes from mainTexture, so the other per-material arrays must be at
        // least as long; GetMyLightMapData fills them all together.
        Material[] myNewMaterials = new Material[mainTexture.Length];
        
        myMeshRenderer = GetComponent<MeshRenderer>();

        for (int i = 0; i < mainTexture.Length; i++)
        {
            // A new material is created on every pass and mat is overwritten, so afterwards it
            // points at the last slot's material.
            mat = new Material(Shader.Find("Mobile/DiffuseShadowMask"));
            mat.mainTexture = mainTexture[i];
            // The lightmap is loaded only when no texture is assigned yet, so a serialized
            // reference takes precedence over the Resources path.
            if(myLightMap==null)
                myLightMap = (Texture)Resources.Load(path+ lightmapPrefix + myLightMapID + lightmapSuffix, typeof(Texture));
            if (mat.HasProperty("_EmissionTex"))
            {
                 mat.SetTexture("_EmissionTex", myEmisionMap[i]);
                // Emission and normal maps reuse the main texture's tiling and offset so they stay
                // aligned with it.
                mat.SetTextureScale("_EmissionTex", new Vector2(mainTilingX[i], mainTilingY[i]));
                mat.SetTextureOffset("_EmissionTex", new Vector2(mainOffsetX[i], mainOffsetY[i]));
            }
            if (mat.HasProperty("_BumpMap"))
            {
                mat.SetTexture("_BumpMap", myNormalMap[i]);
                mat.SetTextureScale("_BumpMap", new Vector2(mainTilingX[i], mainTilingY[i]));
                mat.SetTextureOffset("_BumpMap", new Vector2(mainOffsetX[i], mainOffsetY[i]));
            }
            if (mat.HasProperty("_ShadowTex"))
            {
                // The shadow texture instead gets the lightmap's own scale-offset, which maps this
                // mesh onto its region of the atlas.
                mat.SetTexture("_ShadowTex", myLightMap);
                mat.SetTextureScale("_ShadowTex", new Vector2(shadowTilingX, shadowTilingY));
                mat.SetTextureOffset("_ShadowTex", new Vector2(shadowOffsetX, shadowOffsetY));
                mat.SetTextureScale("_MainTex", new Vector2(mainTilingX[i], mainTilingY[i]));
                mat.SetTextureOffset("_MainTex", new Vector2(mainOffsetX[i], mainOffsetY[i]));
                // A slot gets its new material only inside this branch; with a shader lacking
                // _ShadowTex the slot stays null.
                myNewMaterials[i] = mat;
            }
            if (mat.HasProperty("_ShadowOffset"))
            {
                // These fixed values are overwritten on the last material when Awake calls
                // LoadParameters afterwards.
                mat.SetFloat("_ShadowOffset", 0.4f);
            }
            if (mat.HasProperty("_ShadowPower"))
            {
                mat.SetFloat("_ShadowPower", 0.9f);
            }
            if (mat.HasProperty("_ShadowIntensity"))
            {
                mat.SetFloat("_ShadowIntensity", 2.5f);
            }
        }
        myMeshRenderer.sharedMaterials = myNewMaterials;
    }

    /// <summary>
    /// Copies mat's current shader values into the serialized fields so LoadParameters can restore
    /// them later. mat must already exist, so SetMyLightMapData has to have run.
    /// </summary>
    public void SaveParameters()
    {
        if(mat.HasProperty("_ShadowIntensity"))
        {
            shadowIntensity = mat.GetFloat("_ShadowIntensity");
        }
        
        if (mat.HasProperty("_ShadowOffset"))
        {
            shadowOffset = mat.GetFloat("_ShadowOffset");
        }
        if (mat.HasProperty("_ShadowPower"))
        {
            shadowPower = mat.GetFloat("_ShadowPower");
        }
        if (mat.HasProperty("_EmissionAmount"))
        {
            emissionIntensity = mat.GetFloat("_EmissionAmount");
        }
        if (mat.HasProperty("_BumpAmount"))
        {
            bumpIntensity = mat.GetFloat("_BumpAmount");
        }
    }
    public void LoadParameters()
    {
        // Skipped when SetMyLightMapData created no material, for example when mainTexture is
        // empty.
        if (mat != null)
        {
            if (mat.HasProperty("_ShadowIntensity"))
            {
                mat.SetFloat("_ShadowIntensity", shadowIntensity);
            }

            if (mat.HasProperty("_ShadowPower"))
            {
                mat.SetFloat("_ShadowPower", shadowPower);
            }
            if (mat.HasProperty("_ShadowOffset"))
            {
                mat.SetFloat("_ShadowOffset", shadowOffset);
            }
            if (mat.HasProperty("_EmissionAmount"))
            {
                mat.SetFloat("_EmissionAmount", emissionIntensity);
            }
            if (mat.HasProperty("_BumpAmount"))
            {
                mat.SetFloat("_BumpAmount", bumpIntensity);
            }
            if (renderQueue)
            {
                mat.renderQueue = 3000;
            }
            else
            {
                mat.renderQueue = 2000;
            }
        }
    }
    /// <summary>
    /// Flips the flag and toggles mat between 2000 and 3000; a queue holding any other value
    /// becomes 3000.
    /// </summary>
    public void ChangeRenderQueue()
    {
        renderQueue = !renderQueue;
        if (mat != null)
        {
            if (mat.renderQueue == 3000)
            {
                mat.renderQueue = 2000;
            }
            else
            {
                mat.renderQueue = 3000;
            }
        }
    }
}
