/*
 * Settings component that survives scene loads. It holds game and throw modes, time limits,
 * indicator speeds, avatar and ball lineups, and the AI difficulty tables. Other classes read it
 * through gameCtrl.parameters: AIPlayer copies the error tables, uses the direction limits,
 * selection timing and force step, and SoundCollision checks soundOn and the throw mode. Most
 * values are public fields set in the inspector, so the defaults written here apply only where the
 * inspector leaves them unchanged.
 */
using UnityEngine;

public class Parameters : MonoBehaviour {

    public enum GameMode
    {
        TOURNAMENT = 0,
        QUICK_MATCH = 1,
        DUAL_PLAYER = 2
    }
    public GameMode gameModeSelected;

    public enum ThrowMode
    {
        BC2,
        BC3
    }
    public ThrowMode throwModeSelected;

    /// <summary>
    /// Yaw limits in degrees; AIPlayer aims a white ball 30–60° below minAngleDirection.
    /// </summary>
    public float minAngleDirection = 135.0f; //Angulo mínimo para lanzar
    public float maxAngleDirection = 225.0f; //Angulo máximo
    public float minVelocityToStop = 0.05f; //Velocidad para detectar si para la bola
    /// <summary>
    /// Match time limits in seconds.
    /// </summary>
    public float maxTimeBC2InSec = 300.0f; //5min
    public float maxTimeBC3InSec = 360.0f; //6min

    public int MAX_ROUNDS = 1;
    /// <summary>
    /// A constant, unlike MAX_ROUNDS, so it cannot be changed in the inspector.
    /// </summary>
    public const int MAX_THROWS = 6;

    public float directionRotationVelocity = 50.0f;
    public float angleRotationVelocity = 50.0f;
    public float forceSelectionVelocity = 0.5f; 

    public float directionRotationVelocityLow = 50.0f;
    public float angleRotationVelocityLow = 50.0f;
    public float forceSelectionVelocityLow = 0.5f;

    public float directionRotationVelocityMed = 50.0f;
    public float angleRotationVelocityMed = 50.0f;
    public float forceSelectionVelocityMed = 0.5f;

    public float directionRotationVelocityHigh = 50.0f;
    public float angleRotationVelocityHigh = 50.0f;
    public float forceSelectionVelocityHigh = 0.5f;

    //Player
    public enum AvatarType
    {
        NINGUNO = 0,
        POTENTE = 1,
        EQUILIBRADO = 2,
        TECNICO = 3
    }
    public AvatarType avatarPlayer1;
    public AvatarType avatarPlayer2;

    public BocciaBall.BallType[] ballsPlayer1;
    public BocciaBall.BallType[] ballsPlayer2;

    //AI 
    public enum DificultyType
    {
        FACIL = 0,
        MEDIO = 1,
        DIFICIL = 2
    }
    public DificultyType dificultySelected;

    public BocciaBall.BallType[] ballsComputer;

    public bool renounceSelection;

    public bool musicOn;
    public bool soundOn;

    public int forceAmount;

    public Color redColorAngleSelection;
    public Color blueColorAngleSelection;

    public BocciaBall.BallType whiteBallType1;
    public BocciaBall.BallType whiteBallType2;

    public float avatarDirectionOffset;
    public float avatarForceOffset;

    public float tecnicDirectionRotationVelocity;
    public float potenceForceSelectionVelocity;

    public float balancedDirectionRotationVelocity;
    public float balancedForceSelectionVelocity;

    /// <summary>
    /// AIPlayer.SetDificulty copies one group of four by difficulty; direction and angle errors are
    /// degrees, and the force error is in force-bar offset units, each scaled by a sample in [0,
    /// 1].
    /// </summary>
    public float easyDirectionError;
    public float easyAngleError;
    public float easyForceError;
    public float easyInitialAngleOffset;

    public float mediumDirectionError;
    public float mediumAngleError;
    public float mediumForceError;
    public float mediumInitialAngleOffset;

    public float hardDirectionError;
    public float hardAngleError;
    public float hardForceError;
    public float hardInitialAngleOffset;

    public float easyGaussStdDev;
    public float mediumGaussStdDev;
    public float hardGaussStdDev;
    public float bossGaussStdDev;

    /// <summary>
    /// AIPlayer waits (n − 0.5) times this many seconds to pick the n-th ball slot.
    /// </summary>
    public float timeToChangeSelectedBall;
    public float timeToChangeExitUI;
    public float minDistanceNearlyBall;

    public float timeToChangeSelectedBallLow;
    public float timeToChangeSelectedBallMed;
    public float timeToChangeSelectedBallHigh;

    public bool imthefirst;
    public bool dontLaunchCoin;

    /// <summary>
    /// AIPlayer's force step is 0.5 divided by this value, so it must be positive; 100 gives a step
    /// of 0.005.
    /// </summary>
    public int forceStepDenom;

    void Awake()
    {
        // Keeps this settings object alive across scene changes.
        DontDestroyOnLoad(this);
    }
}
