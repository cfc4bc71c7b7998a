/*
 * Drives a repeating round loop over Step1 to Step4, holding the active step in nStatus. Start
 * calls UpdateData on each player and enters step one. From then on Update runs the active step
 * until it reports IsEnd, then advances and clears the next step's IsEnd; for Step4, clearing
 * IsEnd also restarts the step. After step four the loop returns to step one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class GameFlow
    {
        public enum GameFlowState
        {
            State_Ready=0,
            State_Step1,
            State_Step2,
            State_Step3,
            State_Step4
        }

        public bool IsEnd { 
            get 
            { 
                return bEnd; 
            }  
        }
        /// <summary>
        /// Starts true; Start sets it false.
        /// </summary>
        bool bEnd = true;
        public MainGame parentGame;
        public GameFlowState nStatus;

        Step1 step1;
        Step2 step2;
        Step3 step3;
        Step4 step4;

        /// <summary>
        /// All four steps are built once and reused across rounds, each given this flow as its
        /// parent.
        /// </summary>
        public GameFlow(MainGame parentGame)
        {
            this.parentGame = parentGame;
            nStatus = GameFlowState.State_Ready;
            step1 = new Step1(this);
            step2 = new Step2(this);
            step3 = new Step3(this);
            step4 = new Step4(this);
        }

        /// <summary>
        /// A finished step is detected on one frame and the next step's first Update runs on the
        /// following frame, so each handover costs one frame. State_Ready does nothing until Start
        /// is called.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (GameFlowState.State_Ready == nStatus)
            {
            }
            else if (GameFlowState.State_Step1 == nStatus)
            {
                if (step1.IsEnd)
                {
                    nStatus = GameFlowState.State_Step2;
                    step2.IsEnd = false;
                }
                else
                    step1.Update(gameTime);
            }
            else if (GameFlowState.State_Step2 == nStatus)
            {
                if (step2.IsEnd)
                {
                    nStatus = GameFlowState.State_Step3;
                    step3.IsEnd = false;
                }
                else
                    step2.Update(gameTime);
            }
            else if (GameFlowState.State_Step3 == nStatus)
            {
                if (step3.IsEnd)
                {
                    nStatus = GameFlowState.State_Step4;
                    step4.IsEnd = false;
                }
                else
                    step3.Update(gameTime);
            }
            else if (GameFlowState.State_Step4 == nStatus)
            {
                if (step4.IsEnd)
                {
                    // Wraps back to step one, so rounds keep repeating in this loop.
                    nStatus = GameFlowState.State_Step1;
                    step1.IsEnd = false;
                }
                else
                    step4.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws only the active step; in State_Ready nothing is drawn.
        /// </summary>
        public void Draw( GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (GameFlowState.State_Ready == nStatus)
            {
            }
            else if (GameFlowState.State_Step1 == nStatus)
            {
                step1.Draw(gameTime, spriteBatch);
            }
            else if (GameFlowState.State_Step2 == nStatus)
            {
                step2.Draw(gameTime, spriteBatch);
            }
            else if (GameFlowState.State_Step3 == nStatus)
            {
                step3.Draw(gameTime, spriteBatch);
            }
            else if (GameFlowState.State_Step4 == nStatus)
            {
                step4.Draw(gameTime, spriteBatch);
            }
        }

        /// <summary>
        /// Players are refreshed before step one is reopened, so the first step sees their current
        /// data.
        /// </summary>
        public void Start()
        {
            foreach (Player player in GlobalInfo.playerList)
            {
                player.UpdateData();
            }
            this.bEnd = false;
            this.nStatus = GameFlowState.State_Step1;
            this.step1.IsEnd = false;
        }
    }
}
