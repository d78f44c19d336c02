/*
 * Collection kept in step with a source ObservableCollection through a ModelListWrapper, which is
 * given the source, this collection and a handler that creates one collection item per source
 * item. While bound, lookups from a source item to its created item go through that wrapper.
 * UnBind stops the wrapper and drops it, and Bind replaces any earlier binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Prism.Runtime.Base.Exceptions;

using System.Runtime.CompilerServices;


namespace Prism.Runtime.Base.ObjectModel
{
  public class BoundCollection<SourceType, CollectionType>: BindableCollection<CollectionType>
  {

    
    /// <summary>
    /// Non-null exactly while bound, and IsBound reads this.
    /// </summary>
    private ModelListWrapper<SourceType, CollectionType> _binder;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public BoundCollection()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BoundCollection(ObservableCollection<SourceType> source, GenericArgReturnCallback<SourceType, CollectionType> creationHandler)
    {
      this.Bind(source, creationHandler);
    }



    public bool IsBound
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _binder != null; }
    }



    public CollectionType this[SourceType source]
    {
      [MethodImpl( MethodImplOptions.NoInlining )]
      get { return _binder[source]; }
    }

    public IEnumerable<CollectionType> this[IEnumerable<SourceType> sources]
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if( sources == null ) { return new List<CollectionType>(0); }

        // Lazy: lookups run when the result is enumerated, against the binding at that time, and
        // source items whose mapped item is null are skipped.
        return from a in ( from s in sources
                           select new {s = s, t = this[s]} )
                  where a.t != null
                  select a.t;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetValue(SourceType source, out CollectionType target)
    {
      // True only when the mapped item is non-null, so a null from the wrapper reads as not found.
      target = this[source];
      return target != null;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Contains(SourceType source)
    {
      return _binder.Contains(source);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
      if (!IsBound){return;}
      _binder.Update();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnBind()
    {
      if (!IsBound){return;}

      _binder.Stop();
      _binder = null;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Bind(ObservableCollection<SourceType> source, GenericArgReturnCallback<SourceType, CollectionType> creationHandler)
    {
      // The old binding is stopped before the arguments are checked, so a call with a null
      // argument leaves the collection unbound.
      if (this.IsBound)
      {
        this.UnBind();
      }

      PrismNullArgumentException.VerifyNotNull(source, "source");
      PrismNullArgumentException.VerifyNotNull(creationHandler, "creationHandler");


      _binder = new ModelListWrapper<SourceType, CollectionType>(source, this, creationHandler);
    }
  }
}
