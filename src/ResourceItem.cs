/*
 * Pickup whose emission color and light fade from birthColor toward deathColor as its breakable
 * health drops, while health slowly regenerates toward 1. ExplodeTimeWarp lowers the game's time
 * scale and schedules a reset to 1 after timeWarpTime. It skips both when the game is won or a
 * menu is open.
 */
using RalnoVex;
using UnityEngine;

public class ResourceItem : SpawnablePrefab
{
    public Renderer resourceItemRenderer;
    public Light resourceItemLight;
    public float timeWarpTime = 1;
    public float timeWarpTimeScale = 0.25f;
    public float healOverTime = 0.05f;
    [ColorUsage(true, true)] public Color birthColor = Color.white;
    [ColorUsage(true, true)] public Color deathColor = Color.white;
    Color startColor;

    HighlighterFlashing highlighterFlashing;

    public override void Awake()
    {
        base.Awake();

        highlighterFlashing = GetComponent<HighlighterFlashing>();

        // Read once from the renderer's material and written back on each spawn, so a reused item
        // starts from this color.
        startColor = resourceItemRenderer.material.GetColor("_EmissionColor");
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        highlighterFlashing.enabled = true;

        resourceItemRenderer.material.SetColor("_EmissionColor", startColor);
    }

    public override void Update()
    {
        base.Update();

        // Health is the lerp factor, clamped to 0..1: 1 gives birthColor, 0.5 an even mix, 0
        // deathColor.
        Color emissionColor = Color.Lerp(deathColor, birthColor, _despawnSettings._breakableSettings.Health);
        resourceItemRenderer.material.SetColor("_EmissionColor", emissionColor);
        resourceItemLight.color = emissionColor;

        if(_despawnSettings._breakableSettings.Health < 1)
        {
            // Example: healOverTime 0.05 takes health from 0.5 to 1 in about 10 seconds; the last
            // step can pass 1.
            _despawnSettings._breakableSettings.Health = _despawnSettings._breakableSettings.Health + healOverTime * Time.deltaTime;
        }
    }

    public void ExplodeTimeWarp()
    {
        if (GameManager.Instance._gameState != GameManager.GameState.Winner && !GameCanvasManager.Instance.MenuActive)
        {
            GameManager.Instance.SetTimeScale(timeWarpTimeScale);
            // ResetTime checks the win state and menu again, and leaves the scale unchanged if
            // either applies.
            Invoke(nameof(ResetTime), timeWarpTime);
        }
    }

    void ResetTime()
    {
        if (GameManager.Instance._gameState == GameManager.GameState.Winner) return;
        if (GameCanvasManager.Instance.MenuActive) return;

        GameManager.Instance.SetTimeScale(1);
    }
}
