using System.Collections;
using System.Collections.Generic;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Serialization.Compound
{
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class CElementCollection<T> : IEnumerable<T>
  {
    /// <summary>
    /// Pour chaque item (CFolder ou CFile), elle stocke l'item associé à son nom.
    /// En SQL, on dirait une table avec pour clé primaire le nom et pour champs 
    /// les items.
    /// </summary>
    protected Dictionary<string, T> _dictCElements;

    /// <summary>
    /// Liste qui sert à stocker tous les items existants.
    /// </summary>
    protected List<T> _listCElements;

    /// <summary>
    /// Both stores are filled together by Add and emptied together by RemoveItem, so Count can read
    /// the list alone.
    /// </summary>
    internal CElementCollection()
    {
      this._dictCElements = new Dictionary<string, T>();
      this._listCElements = new List<T>();
    }


    /// <summary>
    /// Permet de récupérer l'élément d'un certain nom (nom du fichier par exemple)
    /// </summary>
    /// <param name="name">nom de l'élément contenu dans la collection (nom du fichier/dossier)</param>
    /// <returns>l'élément qualifié</returns>
    public virtual T this[string name]
    {
      get
      {
        // Throws KeyNotFoundException for an unknown name; use TryGetValue or Contains to probe
        // first.
        return this._dictCElements[name];
      }
    }

    /// <summary>
    /// Permet de récupérer l'élément du n-ième index
    /// </summary>
    /// <param name="index">index de l'élément à récupérer</param>
    /// <returns>l'élément qualifié</returns>
    public virtual T this[int index]
    {
      get
      {
        // Index order is insertion order, because the list is only appended to.
        return this._listCElements[index];
      }
    }

    /// <summary>
    /// renvoi le nombre d'éléments actuellement dans la liste
    /// </summary>
    public int Count
    {
      get
      {
        return _listCElements.Count;
      }
    }

    /// <summary>
    /// essaye de trouver l'élément passé en argument dans la liste.
    /// Si l'élément est trouvé, return true, sinon return false.
    /// </summary>
    /// <param name="name">nom de l'élément recherché</param>
    /// <param name="result">résultat returné</param>
    /// <returns>true si l'élément a été trouvé, sinon false</returns>
    public bool TryGetValue(string name, out T result)
    {
      return this._dictCElements.TryGetValue(name, out result);
    }

    /// <summary>
    /// check si l'élément existe déjà
    /// </summary>
    /// <param name="name">name du fichier/dossier à check</param>
    /// <returns>true si l'élément existe déjà, sinon false</returns>
    public bool Contains(string name)
    {
      // Unlike HasRecord, a null or empty name is rejected here before the lookup.
      PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
      return HasRecord(name);
    }

    /// <summary>
    /// vérifie si un compound element existe déjà dans la collection.
    /// </summary>
    /// <param name="name">nom de l'élément à vérifier</param>
    /// <returns>true si l'élément a été trouvé, false sinon.</returns>
    internal bool HasRecord(string name)
    {
      return _dictCElements.ContainsKey(name);
    }

    /// <summary>
    /// Ajoute un élément dans la collection.
    /// </summary>
    /// <param name="name">nom de l'élément sous lequel il sera stocké</param>
    /// <param name="item">item à stocker</param>
    internal void Add(string name, T item)
    {
      // The dictionary is written first so a duplicate name throws before the list gets a second
      // copy.
      _dictCElements.Add(name, item);
      _listCElements.Add(item);
    }

    internal delegate bool isEqualT(T first, T second);

    /// <summary>
    /// Supprime l'élément de la collection qui porte le nom passé en argument
    /// </summary>
    /// <param name="name">nom de l'élément à supprimer.</param>
    internal void RemoveItem(string name, isEqualT isEqual)
    {
      if (string.IsNullOrEmpty(name))
        return;

      // Throws KeyNotFoundException if the name is absent, so callers must check for it first.
      T itemToFind = _dictCElements[name];

      //recherche lente, mais pas possible de faire autrement la structure des 
      //champs CFile et CFolder ne permet pas d'utiliser un dictionnaire.
      IEnumerator enumerator = _listCElements.GetEnumerator();
      enumerator.Reset();
      while (enumerator.MoveNext())
      {
        // Matching goes through the caller's delegate rather than reference equality, so the first
        // list entry it accepts is removed.
        if (isEqual(itemToFind, (T)enumerator.Current))
        {
          _listCElements.Remove((T)enumerator.Current);
          break;
        }
      }
      // The dictionary entry is dropped last, after the list entry has been located through it.
      _dictCElements.Remove(name);
    }

    #region IEnumerable Members

    /// <summary>
    /// permet de pouvoir utiliser les fonctionnalités IEnumerator de la 
    /// collection
    /// </summary>
    /// <returns>IEnumerator de la collections</returns>
    public IEnumerator<T> GetEnumerator()
    {
      // The cast is needed because List<T>.GetEnumerator returns a struct enumerator, not the
      // interface.
      return (IEnumerator<T>)_listCElements.GetEnumerator();
    }

    /// <summary>
    /// permet de pouvoir utiliser les fonctionnalités IEnumerator de la 
    /// collection
    /// </summary>
    /// <returns>IEnumerator de la collections</returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return _listCElements.GetEnumerator();
    }

    #endregion
  }
}
