/*
 * Plays dialogue assets in list order, one per NextDialog call, typing each line letter by letter
 * in a coroutine. While input is unlocked, a mouse click either finishes the line being typed or
 * advances to the next line. After the last line it locks input and raises OnDialogueEnd. JustSay
 * types a one-off line as the question speaker, and ChangeSprite highlights the speaking portrait
 * by dimming the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class DialogueSystem : MonoBehaviour
{
    [SerializeField]
    private float textSpeed;
    [SerializeField]
    private List<DialogueSO> dialoguesAllList;
    [SerializeField]
    private TextMeshProUGUI characterNameText;
    [SerializeField]
    private TextMeshProUGUI dialogueText;

    [SerializeField]
    private CharacterSO questionCharacter;

    [SerializeField]
    private Button nextBtn;

    [SerializeField]
    private Transform dialogueContainer;

    [SerializeField]
    private Image сharacterSR;
    [SerializeField]
    private Image studentSR;

    private int index;
    private int indexAllDialogues;

    private List<DialogueInfo> dialogues;

    public event System.Action OnDialogueEnd;
    public event System.Action OnAllDialoguePlayed;

    private bool isCanShowNextLine;

    private void Start()
    {
        index = 0;
        // -1 means no dialogue has started yet; NextLine ignores calls until NextDialog moves it
        // to 0.
        indexAllDialogues = -1;
        LockNextBtn();
        dialogueContainer.gameObject.SetActive(false);
        characterNameText.text = string.Empty;
        dialogueText.text = string.Empty;

    }

    private void Update()
    {
        if (isCanShowNextLine && Input.GetMouseButtonDown(0))
        {
            // Comparing against the full line tells whether typing has finished. A finished line
            // advances, and a partial one is completed at once by stopping the typing coroutine.
            if(dialogueText.text == dialogues[index].line)
            {
                NextLine();
            }
            else
            {
                StopAllCoroutines();
                dialogueText.text = dialogues[index].line;
            }
        }
    }

    public void NextLine()
    {
        if(indexAllDialogues < 0)
        {
            return;
        }
        // Example: with three lines, indexes 0 and 1 advance, and a call at index 2 ends the
        // dialogue.
        if (index < dialogues.Count - 1)
        {
            index++;
            UpdateUi();
        }
        else
        {
            // Locking before the event stops further clicks from calling NextLine again for the
            // finished dialogue.
            LockNextBtn();
            OnDialogueEnd?.Invoke();
            Debug.Log("конец диалога");
        }
    }

    public void NextDialog()
    {
        if (!dialogueContainer.gameObject.activeInHierarchy)
        {
            dialogueContainer.gameObject.SetActive(true);
        }

        if (indexAllDialogues < dialoguesAllList.Count - 1)
        {
            index = 0;
            indexAllDialogues++;
            dialogues = dialoguesAllList[indexAllDialogues].dialogues;
            UpdateUi();
        }
        else
        {
            OnAllDialoguePlayed?.Invoke();
            Debug.Log("Все диалоги проиграны");
        }
    }

    public void LockNextBtn()
    {
        nextBtn.interactable = false;
        isCanShowNextLine = false;
    }

    public void UnlockNextBtn()
    {
        nextBtn.interactable = true;
        isCanShowNextLine = true;
    }

    private void UpdateUi()
    {
        // Stopping the previous coroutine first keeps two lines from typing into the same text at
        // once.
        StopAllCoroutines();
        dialogueText.text = string.Empty;
        characterNameText.alignment = dialogues[index].character.alignmentOptions;
        characterNameText.text = dialogues[index].character.nameCharacter;
        ChangeSprite(dialogues[index].character);
        StartCoroutine(TypeLine(dialogues[index].line));
    }

    public void JustSay(string text)
    {
        StopAllCoroutines();
        dialogueText.text = string.Empty;
        characterNameText.alignment = questionCharacter.alignmentOptions;
        characterNameText.text = questionCharacter.nameCharacter;
        ChangeSprite(questionCharacter);

        StartCoroutine(TypeLine(text));
    }

    private void ChangeSprite(CharacterSO character)
    {
        // The speaker with this fixed name is shown on the separate student portrait. Every other
        // speaker replaces the sprite on the character portrait.
        if(character.nameCharacter == "Школьник")
        {
            studentSR.color = Color.white;
            // The silent portrait is dimmed to about 75% grey (191/255 per channel) while the
            // speaker is shown at full white.
            сharacterSR.color = new Color(191f / 255, 191f / 255, 191f / 255);
            // The short scale shake marks the new speaker; OnKill restores unit scale even if the
            // shake is cut short.
            studentSR.transform.DOShakeScale(0.1f, 0.3f, 5, 90, true, ShakeRandomnessMode.Full).SetLink(this.gameObject)
                .OnKill(()=> studentSR.transform.localScale = Vector3.one);
            return;
        }
        сharacterSR.sprite = character.icon;
        сharacterSR.color = Color.white;
        studentSR.color = new Color(191f / 255, 191f / 255, 191f / 255);
        сharacterSR.transform.DOShakeScale(0.1f, 0.3f, 5, 90, true, ShakeRandomnessMode.Full).SetLink(this.gameObject)
            .OnKill(() => сharacterSR.transform.localScale = Vector3.one);
    }

    private IEnumerator TypeLine(string text)
    {
        foreach (var letter in text)
        {
            dialogueText.text += letter;
            yield return new WaitForSeconds(textSpeed);
        }
    }
}
