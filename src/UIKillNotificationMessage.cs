/*
 * Shows a kill notification with the user's name coloured by team and an icon loaded through the
 * emoticone icon loader. After messageLife seconds of real time it fades out over half a second
 * and destroys its GameObject.
 */
using System.Collections;
using System.Text;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Effects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class UIKillNotificationMessage : MonoBehaviour
{
    [UsedImplicitly]
    [SerializeField] private Text whoLabel;
    [UsedImplicitly]
    [SerializeField] private Color t0Color;
    [UsedImplicitly]
    [SerializeField] private Color t1Color;
    [UsedImplicitly]
    [SerializeField] private Image icon;
    [UsedImplicitly]
    [SerializeField] private CanvasGroup canvasGroup;

    private StringBuilder stringBuilder;
    private bool completeBeforeDestroy;

    [UsedImplicitly]
    [SerializeField] private float messageLife = 4f;

    private void Awake()
    {
        // Created once per instance; ShowKillNotification formats the name label through it.
        stringBuilder = new StringBuilder();
    }

    public void ShowKillNotification(string notificationImageId, string userName, int teamId, bool completeBeforeDestroy)
    {
        whoLabel.text = stringBuilder.AppendFormat("{0}: ", userName).ToString();
        // Team id 0 gets t0Color; any other id gets t1Color.
        whoLabel.color = teamId == 0 ? t0Color : t1Color;
        icon.sprite = UIResourceLoader.LoadEmoticoneIcon(notificationImageId);

        this.completeBeforeDestroy = completeBeforeDestroy;

        StartCoroutine(DeathCorotinue(messageLife));
    }

    private IEnumerator DeathCorotinue(float time)
    {
        yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(time));

        yield return StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 1, 0, .5f));

        Destroy(gameObject);
    }
}
