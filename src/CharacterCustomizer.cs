/*
 * Builds a character from prefab parts listed in the inspector. SetupCharacter picks the part
 * named "<characterId>-Body" as the body, then merges every other part whose name starts with
 * "<characterId>-" into it. Merging instantiates the part, moves its transforms under the body by
 * matching names, and rebinds each skinned mesh to the body's bones with the same names. It then
 * records the part's renderers under its id and destroys the emptied instance. That renderer table
 * lets EnablePart toggle parts later, and AddPart reuses it when a part id is already present.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCustomizer : MonoBehaviour
{
    [System.Serializable]
    public struct PartOptions
    {
        public GameObject meshPrefab;

        public string id
        {
            // A part's id is its prefab's name, or empty when no prefab is assigned. Every lookup
            // in this class goes by that name.
            get { return meshPrefab ? meshPrefab.gameObject.name : string.Empty; }
        }
    }

    [System.Serializable]
    public struct PersonalizedPartOptions
    {
        public string characterId;
        public PartOptions options;
    }

    private const string SUFFIX_BODY = "-Body";
    private const string SUFFIX_GLOWE = "-Glowe";
    private const string SUFFIX_BAG = "-Bag";

    [Header("For Body requer object with name: GUN - for spawn weapons!")]
    [SerializeField]
    protected PartOptions[] parts;
    private GameObject _bodyObject;      //Main Body Object
    private string _characterId;
    public Animator animator { get; private set; }                         // аниматор загруженного персонажа

    /// <summary>
    /// Maps each part id to the renderers found in that part when it was embedded. EnablePart skips
    /// entries that Unity reports as destroyed.
    /// </summary>
    private Dictionary<string, Renderer[]> _currentParts = new Dictionary<string, Renderer[]>();    


    // CHARACTER PROPERTIES
    public string CharacterId
    {
        get { return _characterId; }
    }


    // INIT
    public bool SetupCharacter(string characterId)
    {
        // A null or empty id, or the id already set up, both report success without rebuilding
        // anything.
        if (string.IsNullOrEmpty(characterId)) return true;
        if (_characterId == characterId) return true;
        // The id is stored before the body is searched for, so a call that found no body is
        // treated as already done when it is repeated with the same id.
        _characterId = characterId;
        
        //Setup Body
        bool wasBodySetup = false;
        for (var i = 0; i < parts.Length; i++)
        {
            // For characterId "A" this matches a prefab named "A-Body". Only the first match is
            // used.
            if (parts[i].id == characterId + SUFFIX_BODY)
            {
                CreateBody(parts[i]);
                wasBodySetup = true;
                break;
            }
        }

        // When no body part matched, _bodyObject still refers to any earlier body, and the extra
        // parts below are embedded into it.
        if (_bodyObject != null) animator = _bodyObject.GetComponent<Animator>();

        //Setup extra
        for (var i = 0; i < parts.Length; i++)
        {
            // Only ids that begin with the character id followed by a dash are matched.
            if (parts[i].id.StartsWith(characterId + "-") && parts[i].id != characterId + SUFFIX_BODY)
            {
                EmbedPart(parts[i]);
            }
        }
        // Returns false when no body part was found, even if extra parts were embedded.
        return wasBodySetup;
    }

    public List<string> GetAllId()
    {
        return new List<string>(_currentParts.Keys);
    }

    public bool HasPart(string id)
    {
        return _currentParts.ContainsKey(id);
    }

    //Add & Remove
    public bool AddPart(PersonalizedPartOptions options)
    {
        // A part meant for another character is refused rather than embedded.
        if (options.characterId != _characterId)
        {
            return false;
        }
        return AddPart(options.options);
    }

    public bool AddPart(PartOptions options)
    {
        if (HasPart(options.id))
        { 
            // An already-embedded part is not instantiated again; it is only switched back on.
            return EnablePart(options.id, true);
        }
        return AddPartImpl(options);
    }

    public bool RemovePart(string id)
    {
        //Not Implemented yet
        Debug.LogError("Not implemented: RemovePart");
        return false;
    }

    public bool EnablePart(string id, bool value)
    {
        if (!HasPart(id))
        {
            return false;
        }
        foreach (Renderer renderer in _currentParts[id])
        {
            if (renderer)
            {
                // A part is hidden by deactivating the GameObject of each of its renderers, which
                // also hides any children of those objects.
                renderer.gameObject.SetActive(value);
            }
        }
        return true;
    }

    private bool AddPartImpl(PartOptions options)
    {
        if (_bodyObject == null)
        {
            Debug.LogError("You can't add visual parts when Character not inicialized");
            return false;
        }

        EmbedPart(options);
        return true;
    }

    private void CreateBody(PartOptions options)
    {
        if (_bodyObject != null)
        {
            Destroy(_bodyObject);
        }
        // Clearing drops the renderer records of parts that belonged to the old body.
        _currentParts.Clear();
        // The body is instantiated under this transform keeping its local coordinates, so it sits
        // at the customizer's origin.
        _bodyObject = Instantiate(options.meshPrefab, transform, false);
        ProcessVisualParts(_bodyObject);
    }

    private void EmbedPart(PartOptions options)
    {
        // The rotation is reset after instantiation and before the part's transforms are moved
        // into the body.
        GameObject obj = Instantiate(options.meshPrefab, transform, false);
        //Workaround
        obj.transform.localRotation = Quaternion.identity;
        EmbedObjectToHierarchy(obj, _bodyObject.transform, options.id);
        ProcessVisualParts(obj);
    }

    private void ProcessVisualParts(GameObject obj)
    {
    }

    //New embed system
    private void EmbedObjectToHierarchy(GameObject obj, Transform target, string id)
    {
        // Renderers are collected before reparenting, because afterwards they live in the body's
        // hierarchy and obj itself is destroyed.
        Renderer[] myRenderers = obj.GetComponentsInChildren<Renderer>();
        SkinnedMeshRenderer[] skins = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        // Transforms are merged first, so that the skins' bones can then be found in the body by
        // name.
        EmbedAllToHierarchy(obj.transform, target);
        if (skins != null)
        {
            foreach (SkinnedMeshRenderer skin in skins)
            {
                EmbedSkinToHierarchy(skin, target);
            }
        }
        // For a duplicate id, the first renderer list is kept.
        if (!_currentParts.ContainsKey(id))
        {
            _currentParts.Add(id, myRenderers);
        }
        ProcessVisualParts(_bodyObject);
        // Destroying obj also removes any of its transforms that were left behind because they
        // matched existing body transforms by name. Everything that was moved out survives.
        Destroy(obj);
    }

    /// <summary>
    /// Moves a skinned mesh under the body and points each of its bones at the body transform with
    /// the same name. A bone with no match keeps its own transform and is attached to the body
    /// transform named like its old parent, or to the body root if there is none. A bone whose
    /// parent is also unmatched stays under that parent, so unmatched chains move as one piece.
    /// </summary>
    private void EmbedSkinToHierarchy(SkinnedMeshRenderer skin, Transform target)
    {
        ChangeParent(skin.transform, target);
        Transform[] newBones = new Transform[skin.bones.Length];
        HashSet<Transform> newTransforms = new HashSet<Transform>(); //bones without parent
        for (int i = 0; i < skin.bones.Length; i++)
        {
            Transform newBone = FindDescendentTransform(target, skin.bones[i].name);
            if (newBone != null)
            {
                newBones[i] = newBone;
            }
            else
            {
                newTransforms.Add(skin.bones[i]);
                newBones[i] = skin.bones[i];
            }
        }
        foreach (Transform newTr in newTransforms)
        {
            if (newTransforms.Contains(newTr.parent))
            {
                continue;
            }

            Transform dstParent = FindDescendentTransform(target, newTr.parent.name);
            if (dstParent)
            {
                newTr.parent = dstParent;
            }
            else
            {
                newTr.parent = target;
            }
        }
        skin.bones = newBones;

        // The root bone is looked up by name in the body only. If nothing matches, rootBone
        // becomes null.
        Transform rootBone = FindDescendentTransform(target, skin.rootBone.name);
        skin.rootBone = rootBone;
    }

    private void EmbedAllToHierarchy(Transform baseTransform, Transform target)
    {
        ChangeParent(baseTransform, target);
        // Children are copied into a list first, because reparenting while iterating a transform
        // changes the set being iterated.
        List<Transform> children = new List<Transform>();
        foreach (Transform transform in baseTransform)
            children.Add(transform);
        foreach (Transform transform in children)
            CascadeEmbedHierarchy(transform, target);
    }

    /// <summary>
    /// Merges forCopy into target by name. If target already has a child with the same name,
    /// forCopy's children are merged into that child recursively and forCopy itself stays behind.
    /// Otherwise forCopy moves under target with its whole subtree. Example: a part's "Spine/Hand"
    /// merged into a body that has "Spine" moves only "Hand", placing it under the body's "Spine".
    /// </summary>
    private void CascadeEmbedHierarchy(Transform forCopy, Transform target)
    {
        if (forCopy.parent == null || target == null)
        {
            return;
        }
        foreach (Transform transform in target)
        {
            if (transform.name == forCopy.name)
            {
                List<Transform> children = new List<Transform>();
                foreach (Transform child in forCopy)
                    children.Add(child);
                foreach (Transform child in children)
                {
                    CascadeEmbedHierarchy(child, transform);
                }
                return;
            }
        }
        ChangeParent(forCopy, target);
    }

    private void ChangeParent(Transform who, Transform newParent)
    {
        if (who == null || newParent == null)
        {
            return;
        }
        // Local values are saved and reapplied because assigning parent keeps the world pose. This
        // keeps the offsets the object had relative to its old parent.
        Vector3 lpos = who.localPosition;
        Vector3 lscale = who.localScale;
        Quaternion lrot = who.localRotation;
        who.parent = newParent;
        who.localPosition = lpos;
        who.localScale = lscale;
        who.localRotation = lrot;
    }

    [System.Obsolete("USE SkinnedMeshBuildHelper")]
    public static Transform FindDescendentTransform(Transform searchTransform, string descendantName, bool useInactive = true)
    {
        Transform _descendantTransform = null;
        int childCount = searchTransform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = searchTransform.GetChild(i);

            if (!useInactive && !child.gameObject.activeSelf)
            {
                continue;
            }

            if (child.name != descendantName && child.childCount > 0)
            {
                Transform _desctiptorChild = FindDescendentTransform(child, descendantName);

                if (_desctiptorChild == null)
                {
                    continue;
                }
                else
                {
                    _descendantTransform = _desctiptorChild;
                    break;
                }
            }
            else if (child.name != descendantName && child.childCount == 0)
            {
                continue;
            }
            else
            {
                _descendantTransform = child;
                break;
            }
        }
        return _descendantTransform;
    }
}
