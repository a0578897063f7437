/*
 * Event callback type and setting codes for the particle effect system: billboarding, death
 * causes, events, colour, gizmos, image animation, orientation, parameter animation, math
 * operators and zones.
 */
using System;

public delegate void MBEventHandler(MBEvent e);

public enum MBBillboard
{
    Billboard = 0,
    Horizontal2D = 1,
    Vertical2D = 2,
    Vertical3D = 3,
}

public enum MBDeathReason
{
    Age = 0,
    Size = 1,
    Color = 2,
    Zone = 3,
    User = 4,
}

public enum MBEventType
{
    ParticleBirth = 1,
    ParticleDeath = 2,
    ParameterCallback = 10,
    EmitterStops = 21,
    EmitterStopsEmitting = 22,
}

public enum MBFixedColorMode
{
    Fixed = 0,
    GradientKeyRandom = 1,
    GradientRandom = 2,
    Timeline = 3,
    TimelineKeys = 4,
}

/// <summary>
/// AllExceptParameters is 7, the OR of MBParticleSystem, MBAnchor and MBEmitter, leaving out
/// MBParameter (8).
/// </summary>
[Flags]
public enum MBGizmoFlags
{
    None = 0,
    MBParticleSystem = 1,
    MBAnchor = 2,
    MBEmitter = 4,
    MBParameter = 8,
    AllExceptParameters = 7,
}

public enum MBImageAnimationAdvanceMode
{
    Timing = 0,
    Rate = 1,
}

public enum MBImageAnimationMode
{
    Absolute = 0,
    Relative = 1,
    Random = 2,
}

public enum MBImageAnimationRepeat
{
    Once = 0,
    Loop = 1,
    PingPong = 2,
}

public enum MBOrientationMode
{
    ByVelocity = 0,
    ByHeading = 1,
    Turn = 2,
}

public enum MBParameterAnimationMode
{
    None = 0,
    Optional = 1,
    Mandatory = 2,
}

public enum MBParticleMathOperatorOp
{
    Add = 0,
    Multiply = 1,
    SineWave = 2,
}

/// <summary>
/// Values skip 3, 4 and 6 to 8, so they are fixed codes, not indexes; Unity serializes enum fields
/// as their integer value, so renumbering would change saved settings.
/// </summary>
public enum MBParticleMathOperatorTarget
{
    Position = 0,
    Heading = 1,
    Rotation = 2,
    Size = 5,
    Acceleration = 9,
    Friction = 10,
    Mass = 11,
}

public enum MBParticleTransformConnectorRotationMode
{
    None = 0,
    ByVelocity = 1,
    ByHeading = 2,
}

public enum MBParticleZoneMode
{
    Attract = 0,
    Reflect = 1,
    Freeze = 2,
    Kill = 3,
}
