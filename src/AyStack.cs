/*
 * Array-backed stack that grows when it is full. Pop and Peek return default(T) on an empty stack
 * instead of throwing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AyStack<T> : IEnumerable {
  private int curIndex;
  private T[] storage;
  private int maxIndex;

	public AyStack(int defaultSize = 10) {
    storage = new T[defaultSize];
    maxIndex = defaultSize - 1;
    curIndex = -1;
	}

  public bool Contains(T item) {
    for (int i = 0; i <= curIndex; i++) {
      if (item.Equals(storage[i]))
        return true;
    }
    return false;
  }

  public int Count {
    get {
      // curIndex is -1 when the stack is empty, so Count is 0.
      return curIndex + 1;
    }
  }

  public void Push(T newItem) {

    //double size if needed
    if (curIndex == maxIndex) {
      // Grows to twice the current capacity: a capacity of 4 has maxIndex 3, which gives 2 + 3 * 2
      // = 8 slots.
      int newLength = 2 + maxIndex * 2;
      T[] newStorage = new T[newLength];
      for (int i = 0; i <= maxIndex; i++) {
        newStorage[i] = storage[i];
      }
      storage = newStorage;
      maxIndex = newLength - 1;
    } else if (curIndex > maxIndex) {
      Debug.LogError("invalid stack");
      return;
    }

    curIndex+= 1;
    storage[curIndex] = newItem;
  }

  public T Pop() {
    if (curIndex >= 0)
      return storage[curIndex--];

    return default(T);
  }

  public T Peek() {
    if (curIndex >= 0)
      return storage[curIndex];

    return default(T);
  }

  public IEnumerator GetEnumerator() {
    return new Enumerator(this);
  }

  private class Enumerator : IEnumerator {
    private int enumIndex; //-1 for current is an invalid state
    private AyStack<T> stack;

    public Enumerator(AyStack<T> stack_) {
      stack = stack_;
      enumIndex = -1;
    }

    /// <summary>
    /// Before the first MoveNext, or anywhere outside 0..curIndex, this returns default(T) rather
    /// than throwing.
    /// </summary>
    public object Current { 
      get {
        if (enumIndex >= 0 && enumIndex <= stack.curIndex)
          return stack.storage[enumIndex];
        else
          return default(T);
      }
    }

    public bool MoveNext() {
      // Walks the indices from 0 up to curIndex, so items come out in push order, the reverse of
      // Pop.
      if (enumIndex < stack.curIndex) {
        enumIndex += 1;
        return true;
      }
      return false;
    }

    public void Reset() {
      enumIndex = -1;
    }
  }
}
