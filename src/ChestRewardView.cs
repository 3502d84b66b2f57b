/*
 * Shows the contents of an opened chest as an immediate-mode GUI window with up to eight reward
 * slots in three rows, rare glows, labels, counts and a Continue button. The constructor lays out
 * each slot as a zero-size LeanTween rect at the slot's centre, then loads textures, labels and
 * styles from the given ChestDrops. DrawWindow must be called on every GUI pass. Its first call
 * starts IntroAnimations and DefensiveGUIClose, and after that it only draws whatever sizes,
 * positions and alphas those tweens have reached. Shared flags link the parts: readyForInput and
 * animationSpeedUp let a tap shorten the intro, buttonEnabled unlocks Continue, and GUIclosingDown
 * hides all but the shrinking background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ChestRewardView
{
    private const bool INSTANT_MENU = false;

    private Rect windowRect;
    private Rect screenRect;
    /// <summary>
    /// Side of one reward icon, 9% of the screen height (97.2 pixels on a 1080-pixel-high screen).
    /// Positions, sizes and font sizes in the window are derived from it.
    /// </summary>
    private float itemWidth;
    /// <summary>
    /// Small squares inside the lower-right corner of the five block icons, where their quantities
    /// are drawn.
    /// </summary>
    private Rect[] itemBlock_counts;
    /// <summary>
    /// Slots 0-2 are the first row of blocks, 3-4 the second row, 5 the companion or seasonal item,
    /// 6 the treasure and 7 the pickaxe. genLabels uses the same indexes.
    /// </summary>
    private LTRect[] itemBlock_animations;
    /// <summary>
    /// Glow rect behind each slot, starting fully transparent. DrawWindow draws it only for rare
    /// blocks and the pickaxe.
    /// </summary>
    private LTRect[] itemRare_animations;
    private LTRect titleRect_ani;
    private LTRect windowRect_ani;
    private LTRect okayButton_ani;
    private LTRect okayButton_ani_shadow;
    /// <summary>
    /// Unique ids of the endlessly looping glow rotations, kept so they can be cancelled when
    /// Continue is pressed.
    /// </summary>
    private List<int> tweenIds = new List<int>();
    private bool animationsCalled;
    private bool buttonEnabled;
    private bool GUIclosingDown;
    private bool readyForInput;
    private bool animationSpeedUp;
    private string titleString = "Chest Treasures!";
    private string buttonString = "Continue";
    /// <summary>
    /// Per-block data for indexes 0-4, copied from the chest in the constructor.
    /// </summary>
    private int[] genBlockCounts = new int[5];
    private bool[] isRareBlock = new bool[5];
    private bool[] isCustomShape = new bool[5];
    private Texture2D buttonTex, glow;
    private GUIStyle titleText, buttonText, buttonText_shadow, labelText, countText;

    private Texture2D[] genBlocks;
    private Texture2D ppsItem_won;
    private Texture2D upgradeItem_won;
    private Texture2D pickaxe_won;

    private string[] genLabels;
	
    public ChestRewardView(Rect wRect, ChestDrops tChest)
    {
        windowRect = wRect;
        itemWidth = (Screen.height * 0.09f);
        screenRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
        // The leftover width of a row is split into equal gaps: four gaps for a row of three
        // icons, three for a row of two. A 400-wide window with 100-wide icons gives bar_0 = 25
        // and bar_1 = 66.67.
        float bar_0 = (windowRect.width - (itemWidth * 3) ) / 4;
        float bar_1 = (windowRect.width - (itemWidth * 2) ) / 3;

        titleRect_ani = new LTRect(windowRect.x, windowRect.y, windowRect.width, itemWidth / 2, 0.0f);
        windowRect_ani = new LTRect(windowRect.x, windowRect.y, windowRect.width, 0.0f, 1.0f);

        // Each slot starts with zero width and height at the centre of its final square (gaps plus
        // half an icon in), so the intro can grow it outward from that point. The rows sit 1.5, 3
        // and 4.5 icons below the window top.
        itemBlock_animations = new LTRect[8];
        itemBlock_animations[0] = new LTRect(wRect.x + bar_0 + (itemWidth / 2), wRect.y + (itemWidth * 1.5f), 0.0f, 0.0f, 1.0f);
        itemBlock_animations[1] = new LTRect(wRect.x + (bar_0 * 2) + (itemWidth * 1.5f), wRect.y + (itemWidth * 1.5f), 0.0f, 0.0f, 1.0f);
        itemBlock_animations[2] = new LTRect(wRect.x + (bar_0 * 3) + (itemWidth * 2.5f), wRect.y + (itemWidth * 1.5f), 0.0f, 0.0f, 1.0f);
        itemBlock_animations[3] = new LTRect(wRect.x + bar_1 + (itemWidth / 2), wRect.y + (itemWidth * 3), 0.0f, 0.0f, 1.0f);
        itemBlock_animations[4] = new LTRect(wRect.x + (bar_1 * 2) + (itemWidth * 1.5f), wRect.y + (itemWidth * 3), 0.0f, 0.0f, 1.0f);

        itemBlock_animations[5] = new LTRect(wRect.x + bar_0 + (itemWidth / 2), wRect.y + (itemWidth * 4.5f), 0.0f, 0.0f, 1.0f);
        itemBlock_animations[6] = new LTRect(wRect.x + (bar_0 * 2) + (itemWidth * 1.5f), wRect.y + (itemWidth * 4.5f), 0.0f, 0.0f, 1.0f);
        itemBlock_animations[7] = new LTRect(wRect.x + (bar_0 * 3) + (itemWidth * 2.5f), wRect.y + (itemWidth * 4.5f), 0.0f, 0.0f, 1.0f);

        // The glows start as transparent copies of the slot rects, so they grow from the same
        // centre points.
        itemRare_animations = new LTRect[8];
        for (int rares = 0; rares < 8; rares++)
        {
            itemRare_animations[rares] = new LTRect(itemBlock_animations[rares].x, itemBlock_animations[rares].y, itemBlock_animations[rares].width, itemBlock_animations[rares].height, 0.0f);       
        }

        // The button is 60% of the window wide, centred, and its top is one icon above the window
        // bottom. The shadow copy is offset by 0.5% of the window width to the lower right.
        okayButton_ani = new LTRect(wRect.x + (windowRect.width * 0.20f), wRect.y + windowRect.height - itemWidth, windowRect.width * 0.6f, itemWidth * 0.8f, 0.0f);
        okayButton_ani_shadow = new LTRect(okayButton_ani.rect.x + wRect.width * 0.005f, okayButton_ani.rect.y + wRect.width * 0.005f, okayButton_ani.rect.width, okayButton_ani.rect.height, 0.0f);

        // Only the first five generated blocks and quantities are read here, so the chest must
        // supply at least five of each.
        for (int i = 0; i < 5; i++)
        {
            genBlockCounts[i] = tChest.blockQuantity[i];
            if (Inventory.IsBlockRare(tChest.generatedBlocks[i]))
            {
                isRareBlock[i] = true;
            }
            if (Inventory.IsBlockCustomShape(tChest.generatedBlocks[i]))
            {
                isCustomShape[i] = true;
            }
        }

        itemBlock_counts = new Rect[5];
        for (int c = 0; c < 5; c++)
        {
            // The finished icon spans its centre plus or minus half an icon. Starting 0.3 icons in
            // from its right and bottom edges puts this 0.3-icon square inside the icon's
            // lower-right corner.
            itemBlock_counts[c] = new Rect(itemBlock_animations[c].rect.x + (itemWidth / 2) - (itemWidth * 0.30f), itemBlock_animations[c].rect.y + (itemWidth / 2) - (itemWidth * 0.30f), (itemWidth * 0.30f), (itemWidth * 0.30f));
        }

        titleText = new GUIStyle(GUIUtil.baseTextStyle);
        // Font sizes scale with the icon. At an itemWidth of 49.41 they are exactly 16, 8, 11 and
        // 14. At 98.82 they double to 32, 16, 22 and 28.
        titleText.fontSize = (int)((itemWidth / 49.41f) * 16);
        titleText.alignment = TextAnchor.LowerCenter;
        labelText = new GUIStyle(titleText);
        labelText.fontSize = (int)((itemWidth / 49.41f) * 8);
        labelText.alignment = TextAnchor.MiddleCenter;
        countText = new GUIStyle(titleText);
        countText.fontSize = (int)((itemWidth / 49.41f) * 11);
        countText.alignment = TextAnchor.MiddleLeft;
        countText.clipping = TextClipping.Overflow;

        buttonText = new GUIStyle(labelText);
        buttonText.fontSize = (int)((itemWidth / 49.41f) * 14);
        buttonText_shadow = new GUIStyle(buttonText);
        buttonText_shadow.normal.textColor = Color.black;

        buttonTex = Resources.Load("Textures/GUI/empty_button") as Texture2D;
        glow = Resources.Load("Textures/Inventory/glow") as Texture2D;

        // A texture is loaded for every generated block, though DrawWindow and the intro use only
        // the first five.
        genBlocks = new Texture2D[tChest.generatedBlocks.Length];

        for (int bg = 0; bg < tChest.generatedBlocks.Length; bg++)
        {
            genBlocks[bg] = ResourceManager.GetBlockInventoryTexture(tChest.generatedBlocks[bg]);
        }

        genLabels = new string[8];
        for (int b = 0; b < 5; b++)
        {
            genLabels[b] = Inventory.getShortName(Inventory.GetInventoryIndexForBlock(tChest.generatedBlocks[b]));
        }

        // A companion wins slot 5 over a seasonal item. With neither, the null texture keeps the
        // slot from being animated or drawn.
        if (tChest.genPPScompanion != null)
        {
            ppsItem_won = (Texture2D)Resources.Load("Textures/Items/Companions/" + tChest.genPPScompanion.ToString());
            genLabels[5] = Translation.GetLocString(tChest.genPPScompanion);
        }
        else if (tChest.genSeasonalItem != null)
        {
            ppsItem_won = (Texture2D)Resources.Load("Textures/Items/Seasonal/" + tChest.genSeasonalItem.ToString());
            genLabels[5] = Translation.GetLocString(tChest.genSeasonalItem);
        }
        else
        {
            ppsItem_won = null;
            genLabels[5] = null;
        }
        // Slot 6 follows the same rule: a chest treasure first, then a seasonal treasure, else
        // nothing.
        if (tChest.genChestTreasure != null)
        {
            upgradeItem_won = (Texture2D)Resources.Load("Textures/Items/Treasures/" + tChest.genChestTreasure.ToString());
            genLabels[6] = Translation.GetLocString(tChest.genChestTreasure);
        }
        else if (tChest.genSeasonalTreasure != null)
        {
            upgradeItem_won = (Texture2D)Resources.Load("Textures/Items/Seasonal/" + tChest.genSeasonalTreasure.ToString());
            genLabels[6] = Translation.GetLocString(tChest.genSeasonalTreasure);
        }
        else
        {
            upgradeItem_won = null;
            genLabels[6] = null;
        }
        if (tChest.genPickaxe != null)
        {
            Pickaxe p = (Pickaxe)tChest.genPickaxe;
            pickaxe_won = PickaxeController.GetPickaxeTexture(p, false);
            genLabels[7] = Translation.GetLocString(p);
        }
        else
        {
            pickaxe_won = null;
            genLabels[7] = null;
        }
    }

    /// <summary>
    /// Closing the window already cancels the endlessly looping glow rotations and empties the
    /// list, so after a close this finds nothing to cancel.
    /// </summary>
    ~ChestRewardView()
    {
        foreach (int id in tweenIds)
        {
            LeanTween.cancel(id);
        }
    }

    public void DrawWindow()
    {
        // The first GUI pass starts both coroutines. The flag keeps later passes from starting
        // them again.
        GUI.depth = 5;
        if (!animationsCalled)
        {
            animationsCalled = true;
            ResourceManager.gameLogic.StartCoroutine(IntroAnimations());
            ResourceManager.gameLogic.StartCoroutine(DefensiveGUIClose());
        }

        // The background is drawn even while closing, because the close animation is this rect
        // shrinking to zero height.
        GUI.DrawTexture(windowRect_ani.rect, ResourceManager.black85Pixel);
        if (!GUIclosingDown)
        {
            if (titleRect_ani.alpha > 0.0f)
            {
                GUI.Label(titleRect_ani.rect, titleString, titleText);
            }
            for (int i = 0; i < 5; ++i)
            {
                // The glow rect is rotated by a looping tween. GUI.matrix is reset right after it
                // is drawn so that the block and anything drawn later are not rotated with it.
                if (isRareBlock[i])
                {
                    GUI.DrawTexture(itemRare_animations[i].rect, glow);
					GUI.matrix = Matrix4x4.identity;
                }
                GUI.DrawTexture(itemBlock_animations[i].rect, genBlocks[i]);

            }
			
            if (ppsItem_won != null)
            {
                GUI.DrawTexture(itemBlock_animations[5].rect, ppsItem_won);
            }
            if (upgradeItem_won != null)
            {
                GUI.DrawTexture(itemBlock_animations[6].rect, upgradeItem_won);
            }
            if (pickaxe_won != null)
            {
                GUI.DrawTexture(itemRare_animations[7].rect, glow);
				GUI.matrix = Matrix4x4.identity;
                GUI.DrawTexture(itemBlock_animations[7].rect, pickaxe_won);
            }
            // A label appears only once a slot's width equals itemWidth exactly, that is, after
            // its scale tween has landed. Unused bottom-row slots keep width 0 and stay
            // unlabelled.
            for (int l = 0; l < itemBlock_animations.Length; l++)
            {
                if (itemBlock_animations[l].width == itemWidth)
                {
                    // The label strip is 1.6 icons wide, starts 0.3 icons left of the icon and
                    // sits 0.3 icons above it, so it is centred over the icon.
                    GUI.Label(new Rect(itemBlock_animations[l].rect.x - (itemWidth * 0.3f), itemBlock_animations[l].rect.y - (itemWidth * 0.3f), itemBlock_animations[l].rect.width * 1.6f, itemBlock_animations[l].rect.height * 0.3f), genLabels[l], labelText);
                    if (l < 5)
                    {
                        GUI.Label(itemBlock_counts[l], genBlockCounts[l].ToString(), countText);
                    }
                }
            }

            if (okayButton_ani.alpha > 0.0f)
            {
                GUI.DrawTexture(okayButton_ani.rect, buttonTex);
                GUI.Label(okayButton_ani_shadow.rect, buttonString, buttonText_shadow);
                GUI.Label(okayButton_ani.rect, buttonString, buttonText);
            }

            if (buttonEnabled)
            {
                // The button is invisible and drawn over the painted texture. Pressing it shrinks
                // the window over 0.3 seconds, stops the glow loops, hides the contents and
                // reports the chest as closed.
                if (GUI.Button(okayButton_ani.rect, GUIContent.none, GUIStyle.none))
                {
                    LeanTween.scale(windowRect_ani, new Vector2(windowRect.width, 0.0f), 0.3f).setEase(LeanTweenType.easeOutCirc);
                    foreach (int id in tweenIds)
                    {
                        LeanTween.cancel(id);
                    }
                    tweenIds.Clear();
                    GUIclosingDown = true;
                    GameData.Chest_stateMachine(Struts.Chest_state.ChestClose);
                }
            }

            // Until Continue is enabled, a tap anywhere only sets animationSpeedUp, which
            // IntroAnimations checks to skip its per-item waits.
            if (readyForInput && !buttonEnabled)
            {
                if (GUI.Button(screenRect, GUIContent.none, GUIStyle.none))
                {
                    animationSpeedUp = true;
                }
            }
        }
    }

    IEnumerator IntroAnimations()
    {

        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestMenu);
        
        // The 0.2-second pause before readyForInput keeps an early tap from cutting the intro
        // short.
        yield return new WaitForSeconds(0.2f);

        readyForInput = true;

        // The window grows from zero height to full size, and the title fades in shortly after the
        // window starts growing.
        LeanTween.scale(windowRect_ani, new Vector2(windowRect.width, windowRect.height), 0.4f).setEase(LeanTweenType.easeOutBounce);
        LeanTween.alpha(titleRect_ani, 1.0f, 0.4f).setDelay(0.25f);
        bool ani_final_audio = false;
        List<AnimationItem> aniItems = new List<AnimationItem>();

        //fill animationItems
        for (int ai = 0; ai < 5; ai++)
        {
            // Block slots always get entries, so there are at least five items. The bottom-row
            // items are added only when their texture exists, which sets the reveal order.
            ResourceManager.AudioLabel ani_sfx = ResourceManager.AudioLabel.ChestItem;
            if (isRareBlock[ai])
            {
                ani_sfx = ResourceManager.AudioLabel.ChestRareItem;
            }
            // The target size is one icon. The target position is the slot centre minus half an
            // icon, so the rect grows symmetrically around the centre.
            aniItems.Add(new AnimationItem(itemBlock_animations[ai], itemRare_animations[ai], new Vector2(itemWidth, itemWidth), new Vector2(itemBlock_animations[ai].rect.x - (itemWidth / 2), itemBlock_animations[ai].rect.y - (itemWidth / 2)), ani_sfx, !isCustomShape[ai]));
        }
        if (ppsItem_won != null)
        {
            aniItems.Add(new AnimationItem(itemBlock_animations[5], itemRare_animations[5], new Vector2(itemWidth, itemWidth), new Vector2(itemBlock_animations[5].rect.x - (itemWidth / 2), itemBlock_animations[5].rect.y - (itemWidth / 2)), ResourceManager.AudioLabel.ChestItemSpecial, false));
        }
        if (upgradeItem_won != null)
        {
            aniItems.Add(new AnimationItem(itemBlock_animations[6], itemRare_animations[6], new Vector2(itemWidth, itemWidth), new Vector2(itemBlock_animations[6].rect.x - (itemWidth / 2), itemBlock_animations[6].rect.y - (itemWidth / 2)), ResourceManager.AudioLabel.ChestItemSpecial, false));
        }
        if (pickaxe_won != null)
        {
            aniItems.Add(new AnimationItem(itemBlock_animations[7], itemRare_animations[7], new Vector2(itemWidth, itemWidth), new Vector2(itemBlock_animations[7].rect.x - (itemWidth / 2), itemBlock_animations[7].rect.y - (itemWidth / 2)), ResourceManager.AudioLabel.ChestItemPickaxe, false));
        }
        foreach (AnimationItem aItem in aniItems)
        {
            // Normally items appear every 0.5 seconds. After a tap the remaining ones start on the
            // same frame.
            if (!animationSpeedUp)
            {
                yield return new WaitForSeconds(0.5f);
            }
            // After a tap, the first item revealed still plays its sound and sets ani_final_audio.
            // Later plain ChestItem sounds are then skipped, but rare, special and pickaxe sounds
            // still play.
            if (!(aItem.sfx == ResourceManager.AudioLabel.ChestItem && ani_final_audio))
            {
                ResourceManager.AudioManager.Play(aItem.sfx);
                if (animationSpeedUp)
                {
                    ani_final_audio = true;
                }
            }
            // Both tweens read scaleDest and moveDest now. Changing those fields below only
            // affects the glow tweens.
            LeanTween.scale(aItem.origin, aItem.scaleDest, 0.5f).setEase(LeanTweenType.easeOutBounce);
            LeanTween.move(aItem.origin, aItem.moveDest, 0.5f).setEase(LeanTweenType.easeOutBounce);
            //glow appear and knockback effect
			if(aItem.scaleUp)
			{
	            // For non-custom-shape blocks the glow is 10% larger and shifted back by 5% of an
	            // icon, so it stays centred. A 100-pixel icon at x 50 gets a 110-pixel glow at x
	            // 45, and both are centred on x 100.
	            aItem.moveDest = new Vector2(aItem.moveDest.x - (aItem.scaleDest.x * 0.05f), aItem.moveDest.y - (aItem.scaleDest.y * 0.05f));
	            aItem.scaleDest = new Vector2(aItem.scaleDest.x * 1.1f, aItem.scaleDest.y * 1.1f);
			}

            // The glow fades in alongside the block. It is drawn only where DrawWindow chooses to
            // draw it.
            LeanTween.alpha(aItem.origin2, 1.0f, 0.5f);
            LeanTween.scale(aItem.origin2, aItem.scaleDest, 0.5f).setEase(LeanTweenType.easeOutCirc);
            LeanTween.move(aItem.origin2, aItem.moveDest, 0.5f).setEase(LeanTweenType.easeOutCirc);
            //glow rotation effect
            tweenIds.Add(LeanTween.rotate(aItem.origin2, 360.0f, 15.0f).setDelay(0.55f).setLoopPingPong(-1).uniqueId);
            GUI.matrix = Matrix4x4.identity;
        }

        // This wait lets the last item's 0.5-second tween finish before the button appears. A tap
        // does not skip it.
        yield return new WaitForSeconds(0.5f);

        // In landscape the button appears at once. Otherwise it fades in over 0.5 seconds, and the
        // wait keeps it disabled until the fade ends.
        if(GUIextensions.IsLandscape)
        {
			okayButton_ani.alpha = 1.0f;
			okayButton_ani_shadow.alpha = 1.0f;
        } 
        else
        {
			LeanTween.alpha(okayButton_ani, 1.0f, 0.5f).setEase(LeanTweenType.easeOutCirc);
			LeanTween.alpha(okayButton_ani_shadow, 1.0f, 0.5f).setEase(LeanTweenType.easeOutCirc);
			yield return new WaitForSeconds(0.5f);
        }
        buttonEnabled = true;
    }

    IEnumerator DefensiveGUIClose()
    {
        // The intro's own waits total at most 0.2 + 8 × 0.5 + 0.5 + 0.5 = 5.2 seconds. Whatever
        // state the intro coroutine is in, this makes the button visible and usable 12 seconds
        // after the first draw.
        yield return new WaitForSeconds(12.0f);

        
        if (!buttonEnabled)
        {
            buttonEnabled = true;
            okayButton_ani.alpha = 1.0f;
            okayButton_ani_shadow.alpha = 1.0f;
        }
    }

    /// <summary>
    /// One reveal step: the slot rect and its glow rect, the target size and position, the sound to
    /// play, and whether the glow is enlarged. The destination fields are rewritten mid-step so the
    /// glow can get different targets than the block.
    /// </summary>
    private class AnimationItem
    {
        public LTRect origin;
        public LTRect origin2;
        public Vector2 scaleDest;
        public Vector2 moveDest;
        public ResourceManager.AudioLabel sfx;
        public bool scaleUp;
        public AnimationItem(LTRect _origin, LTRect _origin2, Vector2 _scaleDest, Vector2 _moveDest, ResourceManager.AudioLabel _sfx, bool _scaleUp)
        {
            origin = _origin;
            origin2 = _origin2;
            scaleDest = _scaleDest;
            moveDest = _moveDest;
            sfx = _sfx;
            scaleUp = _scaleUp;
        }

    }
}
