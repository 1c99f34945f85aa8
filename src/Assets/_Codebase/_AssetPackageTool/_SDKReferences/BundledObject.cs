/*
 * Holds a Unity-serializable record of one bundled asset: an object, a component, a path, a name
 * and a type. All setters are private, so SetObject fills every field in one call, and it copies
 * the name from the object. The type is kept as a short name string and turned back into a Type
 * each time it is read.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class BundledObject 
{
    #region Methods
    public void SetObject(UnityEngine.Object prefabObject, UnityEngine.Component componenetObject, string path, Type objectType)
    {
        this.GameObjectPrefab = prefabObject;
        this.ComponenetObject = componenetObject;
        this.Path = path;
        this.ObjectType = objectType;
        // Name becomes empty, not the Uninitialized value, when no object is given.
        Name = (GameObjectPrefab != null) ? GameObjectPrefab.name : string.Empty;
    }
    #endregion Methods

    #region Properties
    public static string UninitializedComponentObject
    {
        get
        {
            return "Uninitialized";
        }
    }
    public static string UninitializedPath
    {
        get
        {
            return "Uninitialized";
        }
    }
    public static string UninitializedName
    {
        get
        {
            return "Uninitialized";
        }
    }
    public UnityEngine.Object GameObjectPrefab
    {
        get { return m_gameObjectPrefab; }
        private set { m_gameObjectPrefab = value; }
    }
    public UnityEngine.Component ComponenetObject
    {
        get { return m_componenetObject; }
        private set { m_componenetObject = value; }
    }
    public string Path
    {
        get { return m_path; }
        private set { m_path = value; }
    }
    public string Name
    {
        get { return m_name; }
        private set { m_name = value; }
    }
    public System.Type ObjectType
    {
        get
        {
            // A null passed to the setter is stored as null, so it comes back here as no type.
            if (m_objectType == null || m_objectType == string.Empty)
            {
                return null;
            }

            // Only the stored short name is searched for, and only in this assembly. A type such
            // as Transform, stored as "Transform", is not found there, so the component's runtime
            // type is used instead.
            Type type = (System.Reflection.Assembly.GetExecutingAssembly().GetType(m_objectType));
            if (type == null && ComponenetObject != null)
            {
                type = ComponenetObject.GetType();
            }
            return type;
        }
        private set { m_objectType = (value != null) ? value.Name : null; }
    }
    #endregion Properties

    #region Member Variables

    [SerializeField]
    private UnityEngine.Object m_gameObjectPrefab;
    [SerializeField]
    private UnityEngine.Component m_componenetObject;
    /// <summary>
    /// This is a string because Unity does not serialize System.Type fields.
    /// </summary>
    [SerializeField]
    private string m_objectType;
    [SerializeField]
    private string m_path = UninitializedPath;
    [SerializeField]
    private string m_name = UninitializedName;
    #endregion Member Variables

}
