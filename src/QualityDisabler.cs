/*
 * Turns a GameObject on or off at startup according to one global quality flag chosen by the
 * serialized type. When the flag is set, Shadow, Fog and FxDetails just remove this component and
 * leave the object alone, while LocationDetail switches on emission of the particle systems on the
 * object and its children. When the flag is clear, the object is deactivated. None removes the
 * component and touches nothing else.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

public class QualityDisabler : MonoBehaviour
{
    [SerializeField]
    [UsedImplicitly]
    private Type type;

    [UsedImplicitly]
    private void Start()
    {
        switch (this.type)
        {
            case Type.Shadow:
                this.BasicDisable(SettingsCtrl.shadowEnabled);
                break;
            case Type.Fog:
                this.BasicDisable(SettingsCtrl.fogEnabled);
                break;
            case Type.LocationDetail:
                // LocationDetail re-enables particle emission, whereas FxDetails below reads the
                // same flag but only removes the component.
                this.DisableFx(SettingsCtrl.locationDetailsEnabled);
                break;
            case Type.FxDetails:
                this.BasicDisable(SettingsCtrl.locationDetailsEnabled);
                break;
            case Type.None:
            default:
                Destroy(this);
                break;
        }
    }

    private void DisableFx(bool value)
    {
        if (value)
        {
            ParticleSystem ps = this.GetComponent<ParticleSystem>();
            // GetComponentsInChildren also returns the object's own ParticleSystem, so its
            // emission is set both in the ps branch and in the loop.
            var psChildren = this.GetComponentsInChildren<ParticleSystem>();
            if (ps != null)
            {
                var em = ps.emission;
                em.enabled = true;
            }
            foreach (var psc in psChildren)
            {
                var em = psc.emission;
                em.enabled = true;
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    private void BasicDisable(bool value)
    {
        if (value)
        {
            Destroy(this);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    #region Nested type: Type

    public enum Type
    {
        None = 0,
        Shadow = 10,
        Fog = 20,
        LocationDetail = 30,
        FxDetails = 31,
    }

    #endregion
}
