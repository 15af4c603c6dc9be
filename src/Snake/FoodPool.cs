/*
 * Manages the pooled food blocks for the main snake mode. FoodSetup gathers every FoodBlock under
 * the pool parent, sizes it to the level's movement amount and starts its pulse. SpawnFood takes
 * the first pooled block and places it on a random unoccupied cube block. EatFood plays the
 * effects, returns the block in play to the front of the pool, counts it, broadcasts FoodEaten and
 * spawns again. GameEnded returns the block in play to the pool without respawning.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.EventSystems;
using Messenger;
using SnakeMessages;

namespace Snake
{
    public class FoodPool : MonoBehaviour, ISnake_Food_MessageTarget, ISnake_GameEvents_MessageTarget, Messenger.ISystemMessageTarget
    {
        public Transform foodPool_Parent;
        /// <summary>
        /// Static, so the block in play and the count per level are shared by every FoodPool
        /// instance.
        /// </summary>
        public static FoodBlock foodBlock = null;
        public static int foodEaten;

        public Transform plusOne;
        Tweener plusOne_PositionTweener;
        Tweener plusOne_ScaleTweener;
        Tweener plusOne_RotationTweener;
        Vector3 plusOne_RotateAmount;
        Vector3 plusOne_OriginalScale;

        [SerializeField]
        public CubePartID edgeContainer;

        public ParticleSystem pSys_SnakeFood_Eat;
        public Material materialChange;

        SnakeLevel currentLevel;

        public List<FoodBlock> foodPool = new List<FoodBlock>();
        void Start()
        {

            Messenger.SystemMessenger.AddListener(this.gameObject);
            // 1400 degrees with FastBeyond360 spins the marker about 3.9 turns.
            plusOne_RotateAmount = new Vector3(0, 1400, 0);
        }
    
        public void FoodSetup()
        {

            // Passing true includes inactive blocks, since pooled food is kept hidden.
            foodPool = foodPool_Parent.GetComponentsInChildren<FoodBlock>(true).ToList();
            
            // Scale is set before Setup because Setup derives the pulse target from the current
            // scale.
            foodPool.ForEach(x => x.transform.localScale = new Vector3(SnakeMechanics.gameLevel.movementAmount, SnakeMechanics.gameLevel.movementAmount, SnakeMechanics.gameLevel.movementAmount));

            foodPool.ForEach(x => x.Setup());
            
        }
     

        public void SpawnFood()
        {

            // At least one unoccupied block and one pooled food are required, or the indexing
            // below fails.
            List<CubeBlock> availableBlocks = SnakeMechanics.GetUnoccupiedFaceBlocks();
            CubeBlock foodCubeBlock = availableBlocks[Random.Range(0, availableBlocks.Count)];
            // Marking the block occupied keeps later spawns from choosing it.
            foodCubeBlock.isOccupied = true;
            CubePart foodCubePart = SnakeMechanics.GetClosestCubePart(foodCubeBlock.block.localPosition);

            foodPool[0].block.parent = SnakeMechanics.gameEnvironment;
            foodPool[0].block.localPosition = foodCubeBlock.block.localPosition;
            // Food is aligned to the nearest cube part's locator, or left unrotated when none is
            // found.
            foodPool[0].block.rotation = foodCubePart != null ? foodCubePart.locator.rotation : Quaternion.identity;

            BlobShadowManager.instance.PlaceBlobShadow(foodPool[0].block);

            foodPool[0].gameObject.SetActive(true);
            foodBlock = foodPool[0];

            foodPool.RemoveAt(0);


        }
        public void EatFood()
        {
            pSys_SnakeFood_Eat.transform.localPosition = foodBlock.block.localPosition;
            pSys_SnakeFood_Eat.transform.localEulerAngles = foodBlock.block.localEulerAngles;
            
            pSys_SnakeFood_Eat.Emit(80);

            PlusOne_TweenUp();
            
            // Inserting at the front means the next SpawnFood reuses this same block at once.
            foodPool.Insert(0,foodBlock);

            foodBlock.block.SetParent(foodPool_Parent);
            foodBlock.block.localPosition = Vector3.zero;

            // The count rises before the broadcast, so listeners see the new total.
            foodEaten++;
            // messages
            SystemMessenger.Send<ISnake_Food_MessageTarget>(new BaseEventData(EventSystem.current),(x, y) => x.FoodEaten());



            SpawnFood();
        }
        public void FoodEaten()
        {

        }

        void PlusOne_TweenUp()
        {
            // An earlier marker's tweens are killed first, so their completion cannot cut this one
            // short.
            PlusOne_Reset();

            plusOne_RotationTweener = plusOne.DOLocalRotate(plusOne_RotateAmount, 1.6f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
            // The marker grows from zero to full size over 1.5 s, and completion resets it. This
            // also kills the 1.6 s spin before it finishes.
            plusOne_ScaleTweener = plusOne.DOScale(Vector3.one, 1.5f).OnComplete(PlusOne_Reset);
        }

        void PlusOne_Reset()
        {
            if (plusOne_ScaleTweener != null)
            {
                plusOne_ScaleTweener.Kill();
            }
            if (plusOne_RotationTweener != null)
            {
                plusOne_RotationTweener.Kill();
            }
            if (plusOne_PositionTweener != null)
            {
                plusOne_PositionTweener.Kill();
            }

            // Zero scale hides the marker until the next pickup.
            plusOne.localScale = Vector3.zero;
        }

        #region ISnake_GameEvents_MessageTarget Implementation
        public void StartCountdownTrigger() { }
        public void StartGameTrigger()
        {
            plusOne_OriginalScale = new Vector3(SnakeMechanics.gameLevel.movementAmount, SnakeMechanics.gameLevel.movementAmount, SnakeMechanics.gameLevel.movementAmount);
            currentLevel = SnakeMechanics.gameLevel;
        }
        public void EndGameTrigger(EndGameType endGameType) { }
        public void GameEnded()
        {
            // A food block must be in play; afterwards it is cleared so that SpawnFood's next pick
            // is fresh.
            foodPool.Insert(0, foodBlock);

            foodBlock.block.SetParent(foodPool_Parent);
            foodBlock.block.localPosition = Vector3.zero;
            foodBlock = null;
            BlobShadowManager.instance.ResetBlobShadow();
        }
        public void InitGame() { }

        public void NextLevel()
        {
            // The count restarts for each level.
            foodEaten = 0;
        }
        public void SaveAndShowScores() { }
        #endregion
    }


}
