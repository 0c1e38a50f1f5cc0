/*
 * Keeps refresh callbacks grouped by RefreshContext, as a list of plain actions and a list of
 * actions tied to an owning object. Refresh runs the plain actions first and then the owned ones,
 * for the one context given. Contexts are dictionary keys compared field by field, so two contexts
 * with the same id are the same key.
 */
using System;
using System.Collections; using System.Collections.Generic; using UnityEngine;
public struct RefreshContext
{
	public int id;
    
    /// <summary>
    /// Four built-in contexts told apart only by id. Refreshing All runs only the All list, not the
    /// other three.
    /// </summary>
    public static RefreshContext All = new RefreshContext(){id = 1};
    public static RefreshContext Editor = new RefreshContext(){id = 2};
    public static RefreshContext Ingame = new RefreshContext(){id = 3};
    public static RefreshContext GameGui = new RefreshContext(){id = 4};
}
public static class RefreshController{
	/// <summary>
	/// Creates empty lists for the four built-in contexts up front, because Refresh indexes the
	/// dictionaries directly and throws for a context that has no list.
	/// </summary>
	static RefreshController(){
		dictionary = new Dictionary<RefreshContext, List<KeyValuePair<object, Action>>>();
		dictionary.Add(RefreshContext.All, new List<KeyValuePair<object,Action>>());
		dictionary.Add(RefreshContext.Editor, new List<KeyValuePair<object,Action>>());
		dictionary.Add(RefreshContext.Ingame, new List<KeyValuePair<object,Action>>());
		dictionary.Add(RefreshContext.GameGui, new List<KeyValuePair<object,Action>>());

		static_dictionary = new Dictionary<RefreshContext, List<Action>>();
		static_dictionary.Add(RefreshContext.All, new List<Action>());
		static_dictionary.Add(RefreshContext.Editor, new List<Action>());
		static_dictionary.Add(RefreshContext.Ingame, new List<Action>());
		static_dictionary.Add(RefreshContext.GameGui, new List<Action>());
	}
    private static Dictionary<RefreshContext, List<KeyValuePair<object, Action>>> dictionary;
	private static Dictionary<RefreshContext, List<Action>> static_dictionary;
	
    /// <summary>
    /// Does not check for duplicates, so adding the same object twice runs its action twice per
    /// refresh.
    /// </summary>
    public static void Add(object obj, System.Action action, RefreshContext context){
        KeyValuePair < object, Action > op = new KeyValuePair<object, Action>(obj, action);
        if(dictionary.ContainsKey(context))
        {
            dictionary[context].Add(op);
        }else{
            List<KeyValuePair<object, Action>> list = new List<KeyValuePair<object, Action>>();
            list.Add(op);
            dictionary.Add(context, list);
        }
    }

    /// <summary>
    /// Matches the owner by reference and removes only the first entry found for it.
    /// </summary>
    public static void Remove(object obj, RefreshContext context)
    {
        if(dictionary.ContainsKey(context) )
        {
            int index = dictionary[context].FindIndex(x => x.Key == obj);
            if(index >= 0)
            {
                dictionary[context].RemoveAt(index);
            }
        }
    }

	/// <summary>
	/// Skips an action already present by delegate equality, that is the same target and method.
	/// </summary>
	public static void AddStatic(System.Action action, RefreshContext context){
		if(static_dictionary.ContainsKey(context)){
			if(static_dictionary[context].Contains(action) == false){
				static_dictionary[context].Add(action);
			}
		}else{
			List<Action> list = new List<Action> ();
			list.Add (action);
			static_dictionary.Add(context, list);
		}
	}
	public static void RemoveStatic(System.Action action, RefreshContext context){
		if(static_dictionary.ContainsKey(context)){
			static_dictionary[context].Remove(action);
		}
	}

    /// <summary>
    /// Collects all actions into a new list before running any, so callbacks can register or remove
    /// others without breaking the loop. Null actions are skipped.
    /// </summary>
    public static void Refresh(RefreshContext context){
		List<Action> actions = new List<Action>();
		actions.AddRange(static_dictionary[context]);
		foreach(KeyValuePair<object,Action> a in dictionary[context]){
			actions.Add(a.Value);
		}
		foreach(Action a in actions){
			if(a != null){
				a();
			}
		}
    }
}
