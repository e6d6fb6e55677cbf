/*
 * Spins this object's local rotation about one chosen axis at a constant rate, either the set
 * AngularVelocity or a random rate picked each time it is enabled.
 */
using UnityEngine;

public partial class ObjectRotator : MonoBehaviour
{
    public enum RotateAxis
    {
        X,
        Y,
        Z
    }

    public RotateAxis Axis = RotateAxis.Z;
    public float AngularVelocity;
    public bool RandomDirection = true;
    public float MaxAngularVelocity = 360;
    public float MinAngularVelocity = -360;

    protected float _RandomVelocity;

    private void OnEnable()
    {
        if (RandomDirection)
        {
            // The range may include negative values, so the random rate also picks the spin
            // direction.
            _RandomVelocity = UnityEngine.Random.Range(MinAngularVelocity, MaxAngularVelocity);
        }
        currentAngles = gameObject.transform.localRotation.eulerAngles;
    }

    private void Update()
    {
        var angularVelocity = RandomDirection ? _RandomVelocity * Time.deltaTime : AngularVelocity * Time.deltaTime;
        switch (Axis)
        {
            case RotateAxis.Z:
                // The modulo keeps the angle within (-360, 360); negative rates give negative
                // angles, which Quaternion.Euler accepts.
                currentAngles.z = (currentAngles.z + angularVelocity) % 360f;
                break;
            case RotateAxis.Y:
                currentAngles.y = (currentAngles.y + angularVelocity) % 360f;
                break;
            case RotateAxis.X:
                currentAngles.x = (currentAngles.x + angularVelocity) % 360f;
                break;
        }

        gameObject.transform.localRotation = Quaternion.Euler(currentAngles);
    }
}
