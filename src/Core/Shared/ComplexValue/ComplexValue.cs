/*
 * Holds a network-serializable value whose base comes from data. Its current value changes only
 * through SetCurrentValue, which InitializeValue, Release and Deserialize call. The float and bool
 * variants write and read just the current value.
 */
using System.Collections.Generic;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine.Networking;

namespace Core.Shared.ComplexValue
{
  public abstract class ComplexValue<TValue, TMod, TModType> :SerializableVariable<TValue>
    where TMod : ComplexValueModificator<TValue, TModType>
  {
    private bool isReleased = true;
    protected int Id;
    protected List<TMod> selfModificators = new List<TMod>();
    protected short userId;
    private Dictionary<string, TMod> modificatorsByKeys = new Dictionary<string, TMod>();

    protected ComplexValue(TValue startValue, bool necessarilySerialize = true, System.Action<TValue> onChangeValue = null) : base(startValue, necessarilySerialize,
      onChangeValue)
    {
      BaseValue = startValue;
    }

    public TValue BaseValue { get; private set; }


    /// <summary>
    /// Setting from outside only logs an error and leaves the value unchanged.
    /// </summary>
    public override TValue CurrentValue
    {
      get => base.CurrentValue;
      set => Debug.LogError("In complex value for set CurrentValue use SetCurrentValue()!");
    }

    protected void SetCurrentValue(TValue value)
    {
      base.CurrentValue = value;
    }

    /// <summary>
    /// Unlike CombineValue, the current value is set straight to the base, with no modificators
    /// applied.
    /// </summary>
    public void InitializeValue(ComplexValueData<TValue, TMod, TModType> data, short newUserId)
    {
      isReleased = false;
      Id = data.Id;
      BaseValue = data.BaseValue;
      userId = newUserId;
      SetCurrentValue(BaseValue);
    }

    /// <summary>
    /// Restores the base value; the stored Id and userId are kept.
    /// </summary>
    public void Release()
    {
      SetCurrentValue(BaseValue);
      isReleased = true;
    }

    public string GetDebugInfo()
    {
      return "NaN";
    }
  }
  
  public class ComplexFloatValue : ComplexValue<float, FloatModificator, NumberModificaionType>
  {
    public ComplexFloatValue(float startValue = 0f, bool necessarilySerialize = true, System.Action<float> onChangeValue = null) : base(startValue,
      necessarilySerialize, onChangeValue)
    {
    }

    /// <summary>
    /// Only CurrentValue crosses the network. Deserialize reads the same type back and goes through
    /// SetCurrentValue, because the public setter only logs.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
      writer.Write(CurrentValue);
    }

    public override void Deserialize(NetworkReader networkReader)
    {
      SetCurrentValue(networkReader.ReadSingle());
    }
  }

  public class ComplexBoolValue : ComplexValue<bool, BoolModificator, LogicalModificationType>
  {
    public override void Serialize(NetworkWriter writer)
    {
      writer.Write(CurrentValue);
    }

    /// <summary>
    /// Reads the bool written by Serialize, so writer and reader must agree on the order of values
    /// in the stream.
    /// </summary>
    public override void Deserialize(NetworkReader networkReader)
    {
      SetCurrentValue(networkReader.ReadBoolean());
    }

    public ComplexBoolValue(bool startValue = false, bool necessarilySerialize = true, System.Action<bool> onChangeValue = null) : base(startValue, necessarilySerialize,
      onChangeValue)
    {
    }
  }
}
