using UnityEngine;

/// <summary>
/// Custom tinting of an enemy's sprites. Every frame each sprite is set to its default color, or
/// to a flash easing back to it after damage or healing. Actions that animate the colors
/// themselves set DisableColorUpdate so this update leaves the sprites alone.
/// </summary>
public class EnemyTint : MonoBehaviour
{
    public SpriteRenderer[] Sprites; //Sprites tinted by this component, empty takes the first one in children
    public float FlashDuration = 0.2f; //How long a damage or heal flash takes to fade back to default

    [System.NonSerialized]
    public Color[] InitialColors; //Sprite colors of the prefab, one per sprite, the defaults on every respawn
    [System.NonSerialized]
    public bool DisableColorUpdate;

    Enemy MainComponent;
    Color[] DefaultColors;
    Color FlashColor;
    float FlashTime;
    Color TemporaryColor;
    float TemporaryTime;

    public void Init(Enemy Main)
    {
        MainComponent = Main;

        if (Sprites.Length == 0)
        {
            Sprites = new SpriteRenderer[] { GetComponentInChildren<SpriteRenderer>() };
        }

        // Read once from the prefab values, before any tint is applied
        InitialColors = new Color[Sprites.Length];
        for (int i = 0; i < Sprites.Length; i++)
        {
            InitialColors[i] = Sprites[i].color;
        }
        DefaultColors = (Color[])InitialColors.Clone();
    }

    //Called on respawn, after the default colors are reset
    public void OnRespawn()
    {
        FlashTime = 0;
        TemporaryTime = 0;
        DisableColorUpdate = false;
        ApplyColors();
    }

    public void SetDefaultColors(Color[] Colors)
    {
        for (int i = 0; i < DefaultColors.Length && i < Colors.Length; i++)
        {
            DefaultColors[i] = Colors[i];
        }
    }

    //Same default color for every sprite
    public void SetDefaultColors(Color Value)
    {
        for (int i = 0; i < DefaultColors.Length; i++)
        {
            DefaultColors[i] = Value;
        }
    }

    /// <summary>
    /// For Duration seconds every sprite eases to Value instead of its default color.
    /// </summary>
    public void SetTemporaryDefaultColor(Color Value, float Duration)
    {
        TemporaryColor = Value;
        TemporaryTime = Duration;
    }

    public void TintOnDamaged()
    {
        Flash(EnemyManager.instance.DamageFlashColor);
    }

    public void TintOnHealed()
    {
        Flash(EnemyManager.instance.HealFlashColor);
    }

    /// <summary>
    /// Destroyed enemies keep the destroyed color as their default until they respawn.
    /// </summary>
    public void TintOnPreDestroy()
    {
        SetDefaultColors(EnemyManager.instance.DestroyedEnemiesColor);
        FlashTime = 0;
        TemporaryTime = 0;
        ApplyColors();
    }

    // A flash is skipped while the colors are animated elsewhere, it would never fade back
    void Flash(Color Value)
    {
        if (DisableColorUpdate)
        {
            return;
        }

        FlashColor = Value;
        FlashTime = FlashDuration;
        ApplyColors();
    }

    void Update()
    {
        if (FlashTime > 0)
        {
            FlashTime -= Time.deltaTime;
        }
        if (TemporaryTime > 0)
        {
            TemporaryTime -= Time.deltaTime;
        }

        if (!DisableColorUpdate && DefaultColors != null)
        {
            ApplyColors();
        }
    }

    void ApplyColors()
    {
        // Flash fades linearly from the flash color to the default over FlashDuration
        float FlashRatio = (FlashTime > 0 && FlashDuration > 0) ? FlashTime / FlashDuration : 0;
        for (int i = 0; i < Sprites.Length; i++)
        {
            Color Target = (TemporaryTime > 0) ? TemporaryColor : DefaultColors[i];
            Sprites[i].color = Color.Lerp(Target, FlashColor, FlashRatio);
        }
    }
}
