/*
 * Runs a spawned NPC's script as a chain of commands, one at a time. Initialization creates one
 * instance of each command type and initializes it with the agent. On spawn, the manager loads the
 * spawn point's command data and activates the command matching the first entry. Each update
 * advances the current command until it reports finished, then deactivates it and activates the
 * command for the next entry. Command objects are reused, so one instance serves every data entry
 * of its type and must reset its state on Activate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandManager : AgentComponent
    {
        /// <summary>
        /// Holds one reusable instance per command type. Order matters only if two share a Type, in
        /// which case ActivateCommand picks the earlier one.
        /// </summary>
        private List<AIScriptCommand> m_AvailableCommands = new List<AIScriptCommand>();
        private List<AIScriptCommandData> m_CommandData = new List<AIScriptCommandData>(16);
        private AIScriptCommand m_CurrentCommand = null;

        public bool IsRunning { get { return m_CurrentCommand != null; } }
 
        # region public methods

        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            // Create the list of commands the NPC can play
            m_AvailableCommands.Add(new AIScriptCommandIdle());
            m_AvailableCommands.Add(new AIScriptCommandWalkTo());
            m_AvailableCommands.Add(new AIScriptCommandRunTo());
            m_AvailableCommands.Add(new AIScriptCommandDead());
            m_AvailableCommands.Add(new AIScriptCommandMove());
            m_AvailableCommands.Add(new AIScriptCommandAttack());
            m_AvailableCommands.Add(new AIScriptCommandDespawn());
            m_AvailableCommands.Add(new AIScriptCommandSpawnNPC());
            m_AvailableCommands.Add(new AIScriptCommandInteract());
            m_AvailableCommands.Add(new AIScriptCommandRotateTo());
            m_AvailableCommands.Add(new AIScriptCommandDragNPC());
            m_AvailableCommands.Add(new AIScriptCommandAttackFloor());
            m_AvailableCommands.Add(new AIScriptCommandAddForce());
            m_AvailableCommands.Add(new AIScriptCommandWait());
            m_AvailableCommands.Add(new AIScriptCommandSpawnDecals());
            m_AvailableCommands.Add(new AIScriptCommandActivateObject());
            m_AvailableCommands.Add(new AIScriptCommandDeactivateObject());
            m_AvailableCommands.Add(new AIScriptCommandFear());

            foreach (AIScriptCommand scriptCommand in m_AvailableCommands)
            {
                scriptCommand.Initialize(agent);
            }
        }

        protected override void OnSpawn(Agent agent)
        {
            base.OnSpawn(agent);

            // Get the NPC commands to play
            m_CommandData.Clear();
            // The spawn point must be an NPCSpawnPoint; otherwise the cast gives null and reading
            // Commands throws. The list is cleared first so entries from an earlier spawn are
            // dropped.
            m_CommandData.AddRange((agent.SpawnPoint as NPCSpawnPoint).Commands);

            m_CurrentCommand = ActivateCommand(m_CommandData.GetFirstItem (true));
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();            

            if (m_CurrentCommand == null)
            {
                return;
            }

            // Update the current command
            if (!m_CurrentCommand.IsFinished)
            {
                // A command that sets IsFinished during an update is swapped out on the following
                // frame. The next command gets its first update one frame after it is activated.
                m_CurrentCommand.Update(Time.deltaTime);
                return;
            }

            // If the command finished: deactivate it and activate the next command if any
            m_CurrentCommand.Deactivate();
            // A null entry or an unmatched Type yields null, which stops the script and makes
            // IsRunning false until the next spawn.
            m_CurrentCommand = ActivateCommand(m_CommandData.GetFirstItem(true));
        }
        

        # endregion

        # region private methods

        /// <summary>
        /// Activate the command of the specific type
        /// </summary>
        /// <param name="data"></param>
        private AIScriptCommand ActivateCommand(AIScriptCommandData data)
        {
            // Returns null for null data, or when no instance has data.Type; nothing is activated
            // in either case.
            if (data == null)
            {
                return null;
            }

            for(int i = 0; i < m_AvailableCommands.Count; i++)
            {
                AIScriptCommand command = m_AvailableCommands[i];

                if (command.Type == data.Type)
                {
                    command.Activate(data);
                    return command;
                }
            }

            return null;
        }

        # endregion
    }
}
