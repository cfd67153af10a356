/// <summary>
/// Reuses Poolable items: GetNewItem pops a recycled item or builds a new one and activates it, and
/// RecycleItem deactivates an item and stores it.
/// </summary>
public class AyObjectPool<T> where T: class, Poolable, new() {
	AyStack<T> inactiveItems;

	public AyObjectPool() {
		inactiveItems = new AyStack<T>(4);
	}

	public T GetNewItem() {
		T item = null;
		if (inactiveItems.Count > 0)
			item = inactiveItems.Pop();
		else
			item = new T();
		item.Activate();
		return item;
	}

	public void RecycleItem(T item) {
		item.Deactivate();
		inactiveItems.Push(item);
	}
}
