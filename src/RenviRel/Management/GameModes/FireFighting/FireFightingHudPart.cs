/*
 * HUD part that flashes short text messages. Each message fades in, stays and fades out through a
 * coroutine, with at most one fade running per text.
 */
using System.Collections;
using System.Collections.Generic;
using AwesomeEngine.Gui.Hud.Parts;
using UnityEngine;

namespace RenviRel.Management.GameModes.FireFighting
{
    public class FireFightingHudPart : HudPart
    {
        public AwesomeEngine.Gui.Hud.Components.ObjectivePointer Pointer;
        public TextMesh textFiresExtinguished;
        public TextMesh textTimeLeft;
        public TextMesh textHelpSpray;
        public TextMesh textHelpFireExtinguished;
        public TextMesh textTimeEarned;

        /// <summary>
        /// Tracks the running fade for each text, so a repeated message can stop the earlier one.
        /// </summary>
        private Dictionary<TextMesh, IEnumerator> messages = new Dictionary<TextMesh, IEnumerator>();

        public void ShowSprayHelpMessage()
        {
            ShowMessage(textHelpSpray);
        }

        public void ShowFireExtinguishedHelpmessage()
        {
            ShowMessage(textHelpFireExtinguished);
        }

        public void ShowTimeEarnedMessage(float time)
        {
            // The cast truncates, so 2.7 seconds reads as "+2 seconds".
            textTimeEarned.text = "+" + (int)time + " seconds";
            ShowMessage(textTimeEarned);
        }

        private void ShowMessage(TextMesh tm)
        {
            // A message still fading on this text is stopped, so only one fade sets its alpha.
            IEnumerator running;
            if (messages.TryGetValue(tm, out running))
            {
                StopCoroutine(running);
            }
            // Fades in over 0.3 s, holds for 2 s and fades out over 1 s.
            messages[tm] = UpdateMessage(tm, 0.3f, 2f, 1f);
            StartCoroutine(messages[tm]);
        }

        IEnumerator UpdateMessage(TextMesh tm, float fadeInTime, float stayTime, float fadeOutTime)
        {
            // Fade in
            float curTime = 0f;

            // Clamping makes alpha land exactly on 1 once curTime reaches fadeInTime, which ends
            // the loop; a text that is already fully opaque skips the fade-in. For example, alpha
            // is 0.5 at 0.15 s.
            while(tm.color.a != 1f)
            {
                Color newC = tm.color;
                newC.a = Mathf.Clamp(curTime / fadeInTime, 0f, 1f);
                tm.color = newC;
                curTime += Time.deltaTime;
                yield return null;
            }

            yield return new WaitForSeconds(stayTime);

            // Fade out
            curTime = 0f;

            // Mirrors the fade-in: alpha falls from 1 to exactly 0 over fadeOutTime.
            while(tm.color.a != 0f)
            {
                Color newC = tm.color;
                newC.a = 1f - Mathf.Clamp(curTime / fadeOutTime, 0f, 1f);
                tm.color = newC;
                curTime += Time.deltaTime;
                yield return null;
            }
        }
    }
}
