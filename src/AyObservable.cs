/*
 * Holds a value and calls each registered observer when the setter receives a value that differs
 * by Equals. AddObserverAndInit also calls the new observer once with the current value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AyObservable<T> where T : struct {

  public AyObservable(T initialValue) {
    _val = initialValue;
    observers = new List<Action<T>>();
  }

  public T val {
    get { return _val; }
    set {
      if (_val.Equals(value) == false) {
        _val = value;
        foreach(Action<T> observer in observers)
          observer(_val);
      }
    }
  }

  public void AddObserverAndInit(Action<T> observer) {
    observers.Add(observer);
    observer.Invoke(_val);

  }

  public void RemoveObserver(Action<T> observer) {
    observers.Remove(observer);
  }

  T _val;
  List<Action<T>> observers;

}
