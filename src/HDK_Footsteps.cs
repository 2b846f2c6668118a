using UnityEngine;

using System.Collections.Generic;

using Game.Gameplay;
using Game;

/*
 * Design doc:
 * This component is added to Player.
 * Reads Groundtype from the tag of the collider the player's controller hits.
 * It plays footstep sound and scarry noise based on Groundtype.
 * Scarry noise attract enemy with Noise.Appeared message.
 */

public class HDK_Footsteps : AgentComponent
{
    [Header("Footsteps System")]
    public List<GroundType> GroundTypes = new List<GroundType>();

    private float m_ScanInterval = 0.5f;
    private Vector3 m_LastPosition = Vector3.zero;

    public static bool CanRun;

    List<AudioClip> m_Clips = new List<AudioClip>();
    Player m_Player;
    AudioSource m_AudioSource;
    GroundType m_CurrentGround;
    float m_NextFootStepTime;
    float m_AttractEnemyChance;
    float m_NextScanTime;
    float m_VolumeOrg;

    protected override void OnInitialize(Agent agent)
    {
        base.OnInitialize(agent);

        m_Player = agent as Player;
        m_AudioSource = GetComponent<AudioSource>();

        // GroundTypeS change frequency to match Game Difficulty
        m_AttractEnemyChance = agent.GameplayDirector.Difficulty.CrackingFloorChance;
        // Saved before any crouch change, so standing up restores the configured volume.
        m_VolumeOrg = m_AudioSource.volume;
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // The countdown only advances on frames where the controller touches a collider, and by
        // one deltaTime per hit, so the ground is re-read at most about every 0.5 s of contact.
        if (m_NextScanTime > 0)
        {
            m_NextScanTime -= Time.deltaTime;
            return;
        }
        m_NextScanTime = m_ScanInterval;

        // Change ground type according to collider tag
        string groundName = hit.transform.tag;

        // Same tag as the current ground: keep it, so its partly used clip pool is not refilled.
        if (m_CurrentGround != null && m_CurrentGround.name == groundName)
            return;

        // Searches from the end, so if two entries share a tag name the later one wins.
        int i = GroundTypes.Count;
        while (i-- > 0)
        {
            GroundType groundType = GroundTypes[i];
            if (groundName == groundType.name)
            {
                SetGroundType(GroundTypes[i]);
                return;
            }
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (m_CurrentGround == null)
            return;

        // With no clips, GetNextSound would index an empty list.
        if (m_CurrentGround.footstepsounds.Clips.SafeLength() == 0)
            return;

        PlayFootStep();
    }

    private void SetGroundType(GroundType ground)
    {
        // Setting the same ground twice on accident?
        if (m_CurrentGround == ground)
            return;

        // Change variables
        m_CurrentGround = ground;
        m_Clips.Clear();
        m_Clips.AddRange(ground.footstepsounds.Clips);
    }

    private void PlayFootStep()
    {
        // Is there a player? Is it alive. Is it moving?
        if (m_Player == null) return;
        if (!m_Player.IsAlive) return;
        if (m_Player.GameplayDirector.IsGameRunning == false) return;

        if (m_Player.IsCrouching)
            m_AudioSource.volume = 0.05f;
        else
            m_AudioSource.volume = m_VolumeOrg;

        float now = Time.timeSinceLevelLoad;
        if (m_NextFootStepTime > now) return;

        // Exact comparison: any tiny residual velocity still counts as moving.
        if (m_Player.CharacterController.velocity.Equals(Vector3.zero)) return;

        // Play Footsteps
        AudioClip clip = GetNextSound();
        m_AudioSource.PlayOneShot(clip);

        // Try to attract zombies
        float stepInterval = (m_Player.IsCrouching ? 1f : 0.5f);
        // Standing steps fall every 0.5 s, crouched steps every 1 s.
        m_NextFootStepTime = now + stepInterval;

        TryAttractEnemy();
    }

    AudioClip GetNextSound()
    {
        // Shuffle sounds (no repetition until all clips have been played)
        if (m_Clips.Count == 0)
            m_Clips.AddRange(m_CurrentGround.footstepsounds.Clips);

        int index = Random.Range(0, m_Clips.Count);

        AudioClip selected = m_Clips[index];
        m_Clips.RemoveAt(index);

        return selected;
    }

    void TryAttractEnemy()
    {
        if (m_Player.IsCrouching)
            return;

        // Make Noise, attract zombies!
        if (m_CurrentGround.crackingSound == null)
            return;

        // Needed because Range can return exactly 0, which would pass the check below.
        if (m_AttractEnemyChance == 0) return;
        // A chance of 0.3 lets about 30% of standing steps crack; a chance of 1 always does.
        if (UnityEngine.Random.Range(0f, 1f) > m_AttractEnemyChance)
            return;

        AudioClip clip = m_CurrentGround.crackingSound.GetRandomClip();
        if (clip == null)
            return;

        Owner.GameplayDirector.AudioManager.Cracks.PlayOneShot(clip);
        Messages.Send(MessageID.Noise.Appeared, m_Player);
    }
}
