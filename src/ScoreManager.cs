/*
 * Keeps the game score and a chain multiplier and shows both in UI text. Points added to the chain
 * raise chainScore, and the chain level is the first of MAXCHAIN rising bounds that chainScore
 * does not exceed. Every score gain is multiplied by the chain level plus the current wave. Player
 * hits lower the chain, and destruction clears it. The on-screen multiplier is updated and
 * animated only when the level changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
	[System.Serializable]
	public struct ChainLabel
	{
		public string ChainName;
		public Color32 ChainColor;
	}

	/// <summary>
	/// The number of chain levels, and so the length of chainBounds.
	/// </summary>
	private const int		MAXCHAIN = 100;

	private static ScoreManager _instance;
	//All Score
	public int	Score;

	//Multiplier
	public Text ScoreValueText,
				MultiplierValueText,
				MultiplierXText,
				MultiplierLabelText;

    public string animName;

	public ChainLabel[] ChainLabels;

	public int      BaseChainScore;
	public float	GrowthVariable;
	public float	ChainDecayTime;	//Time in which a chain loses its multiplier
	public int		ChainDecayQuantity;
	public int		ChainBreakMinimumQuantity;
	public float    ChainBreakRatio;

	public float	ToScoreRatio;

	private int		currentChain,
					chainScore;
	private int[]	chainBounds;

    public Animation ScoreAnimComp;
    public Animation ChainAnimComp;

    #region Instance
    public static ScoreManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ScoreManager>();
			}
			return _instance;
		}
	}
	#endregion

	private void Awake()
    {
		currentChain = 0;
		chainScore = 0;

		chainBounds = new int[MAXCHAIN];
		for (int i = 0; i < MAXCHAIN; i++)
		{
			// Bound i is 20 + BaseChainScore * i^GrowthVariable; with BaseChainScore 10 and
			// GrowthVariable 2 the bounds are 20, 30, 60, 110 and so on.
			chainBounds[i] = 20 + Mathf.RoundToInt(BaseChainScore * Mathf.Pow(i, GrowthVariable));
		}
    }

	#region Add Score
	public void AddScore(int value, bool addToChain = false)
	{
		// Zero or negative values change nothing.
		if (value > 0)
		{
			if (addToChain)
			{
				chainScore += value;
				UpdateChainCounter();
			}

			// The chain is updated before this line, so the gain uses the new level; with value
			// 10, chain 2 and wave 3, the score rises by 50.
			Score += value * (currentChain + WaveManager.instance.CurrentWave);
			UpdateScoreCounter();
		}
	}

	private void UpdateChainCounter(bool anim = true)
	{
		int newMultiplier = GetChainMultiplier();
		// The labels and animation change only when the level moves.
		if (currentChain != newMultiplier)
		{
			currentChain = newMultiplier;

			// Uses the nearest level at or below the current one that has a name; 0 means none was
			// found, and the display stays white.
			int index = GetNearestChainLabel();
			if (index > 0)
			{
				MultiplierValueText.color = ChainLabels[index].ChainColor;
				MultiplierValueText.text = (currentChain + WaveManager.instance.CurrentWave).ToString("n", IntFormatter.SpaceSeparator());

				MultiplierXText.color = ChainLabels[index].ChainColor;
				MultiplierLabelText.color = ChainLabels[index].ChainColor;
				MultiplierLabelText.text = ChainLabels[index].ChainName;
			}
			else
			{
				MultiplierValueText.color = Color.white;
				MultiplierValueText.text = (currentChain + WaveManager.instance.CurrentWave).ToString("n", IntFormatter.SpaceSeparator());

				MultiplierXText.color = Color.white;
				MultiplierLabelText.color = Color.white;
				MultiplierLabelText.text = string.Empty;
			}

            if (anim)
            {
                ChainAnimComp[animName].time = 0;
                ChainAnimComp.Play(animName);
            }
		}
	}

	private int GetNearestChainLabel()
	{
		// Walks down from the current level and stops before 0, so the label at index 0 is never
		// chosen.
		for (int i = currentChain; i > 0; i--) {
			if (!string.IsNullOrEmpty(ChainLabels[i].ChainName))
			{
				return i;
			}
		}
		return 0;
	}

	private void UpdateScoreCounter()
	{
		ScoreValueText.text = Score.ToString("n", IntFormatter.SpaceSeparator());

        // The animation is rewound so it replays even if it is already playing.
        ScoreAnimComp[animName].time = 0;
        ScoreAnimComp.Play(animName);
    }

    private int GetChainMultiplier()
    {
		for (int i = 0; i < MAXCHAIN; i++)
		{
			// Returns the first level whose bound is at least chainScore; with bounds 20, 30, 60 a
			// chainScore of 45 gives level 2.
			if (chainScore <= chainBounds[i])
			{
				return i;
			}
		}
		// Past the last bound the chain stays at the highest level.
		return MAXCHAIN - 1;
	}
	#endregion

    #region Live Score Events
    public void ScoreOnPlayerHit()
    {
		// A hit removes ChainBreakRatio of the chain, but at least ChainBreakMinimumQuantity; for
		// example a chain of 10 at 0.2 with minimum 3 drops to 7. chainScore is then set to the
		// lowest score of that level, just above the bound below it.
		int ChainDecayFraction = Mathf.RoundToInt(ChainBreakRatio * currentChain);
        int newChain = currentChain - (ChainBreakMinimumQuantity > ChainDecayFraction ? ChainBreakMinimumQuantity : ChainDecayFraction);
        // The chain cannot go below 0.
        if (newChain < 0)
        {
            newChain = 0;
        }
        chainScore = (newChain > 0) ? chainBounds[newChain - 1] + 1 : 0;

		UpdateChainCounter();
    }
    public void ScoreOnPlayerDestroyed()
    {
        // Resetting chainScore drops the multiplier back to level 0 through the normal update.
        chainScore = 0;

		UpdateChainCounter();
    }
    #endregion
}
