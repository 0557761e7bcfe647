/*
 * Loads a saved quality index from PlayerPrefs into a dropdown and saves the dropdown's choice
 * back. It also steps the Unity quality level, toggles shadows, and switches the main camera
 * between skybox and solid colour.
 */
using UnityEngine;
using UnityEngine.UI;
 
class QualityManager : MonoBehaviour
{
    public Dropdown ddlQuality;

    public int QualityLevel { get; private set; }

    void Awake()
    {
        // The saved index defaults to 0 when no key exists.
        QualityLevel = PlayerPrefs.GetInt("QualityLevel", 0);
    }

    void Start()
    {
        ddlQuality.value = this.QualityLevel;
    }

    public void SetQuality()
    {
        PlayerPrefs.SetInt("QualityLevel", ddlQuality.value);
    }

    public void IncreaseQualityLevel()
    {
        // The shadow distance is kept across the level change, so a choice made by ToggleShadows
        // survives the step.
        float shadowDistance = QualitySettings.shadowDistance;
        QualitySettings.IncreaseLevel(true);
        QualitySettings.shadowDistance = shadowDistance;
    }

    public void DecreaseQualityLevel()
    {
        float shadowDistance = QualitySettings.shadowDistance;
        QualitySettings.DecreaseLevel(true);
        QualitySettings.shadowDistance = shadowDistance;
    }

    public void ToggleShadows()
    {
        // Zero switches shadows off; turning them back on always sets 150, whatever the earlier
        // distance was.
        QualitySettings.shadowDistance = (QualitySettings.shadowDistance == 0 ? 150 : 0);
    }

    public void ToggleSkybox()
    {
        Camera.main.clearFlags = (Camera.main.clearFlags == CameraClearFlags.Skybox ? CameraClearFlags.SolidColor : CameraClearFlags.Skybox);
    }
}
