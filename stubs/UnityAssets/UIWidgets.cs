// Stand-in for the UIWidgets UI package (namespaces UIWidgets and UIWidgets.Examples): the widgets the
// scripts use, as small working components without drawing. Setting a value from code raises the change event.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
    public class Switch : MonoBehaviour
    {
        public UnityEvent<bool> OnValueChanged = new UnityEvent<bool>();
        // Radio group: turning this switch on turns the others off.
        public Switch[] Group;
        bool isOn;

        public bool IsOn
        {
            get { return isOn; }
            set
            {
                if (isOn == value) return;
                isOn = value;
                if (isOn && Group != null)
                {
                    foreach (Switch other in Group)
                    {
                        if (other != this) other.IsOn = false;
                    }
                }
                OnValueChanged.Invoke(isOn);
            }
        }
    }

    public class Spinner : MonoBehaviour
    {
        public int Min = int.MinValue;
        public int Max = int.MaxValue;
        public UnityEvent<int> onValueChangeInt = new UnityEvent<int>();
        int value;

        public int Value
        {
            get { return value; }
            set
            {
                int v = Mathf.Clamp(value, Min, Max);
                if (v == this.value) return;
                this.value = v;
                onValueChangeInt.Invoke(v);
            }
        }
    }

    public class SpinnerFloat : MonoBehaviour
    {
        public float Min = float.MinValue;
        public float Max = float.MaxValue;
        public UnityEvent<float> onValueChangeFloat = new UnityEvent<float>();
        float value;

        public float Value
        {
            get { return value; }
            set
            {
                float v = Mathf.Clamp(value, Min, Max);
                if (v == this.value) return;
                this.value = v;
                onValueChangeFloat.Invoke(v);
            }
        }
    }

    public class Tab
    {
        public string Name;
    }

    public class Tabs : MonoBehaviour
    {
        public Tab[] TabObjects = new Tab[0];
        public UnityEvent<int> OnTabSelect = new UnityEvent<int>();
        int selectedIndex;

        public Tab SelectedTab
        {
            get { return selectedIndex < TabObjects.Length ? TabObjects[selectedIndex] : null; }
        }

        public void SelectTab(string name)
        {
            int index = Array.FindIndex(TabObjects, t => t.Name == name);
            if (index < 0 || index == selectedIndex) return;
            selectedIndex = index;
            OnTabSelect.Invoke(index);
        }
    }

    public class ListView : MonoBehaviour
    {
        public UnityEvent<int> OnSelect = new UnityEvent<int>();
        public int SelectedIndex { get; private set; } = -1;

        public void Select(int index)
        {
            if (index == SelectedIndex) return;
            SelectedIndex = index;
            OnSelect.Invoke(index);
        }
    }

    public class Combobox : MonoBehaviour
    {
        public ListView ListView;

        void Awake()
        {
            if (ListView == null) ListView = gameObject.AddComponent<ListView>();
        }
    }

    // A list that reports changes; inside BeginUpdate/EndUpdate the change is reported once, at EndUpdate.
    public class ObservableList<T>
    {
        readonly List<T> items = new List<T>();
        int updating;
        bool changed;
        public event Action OnChange;

        public int Count => items.Count;
        public T this[int index] => items[index];

        public void Add(T item)
        {
            items.Add(item);
            changed = true;
            if (updating == 0) Flush();
        }

        public void BeginUpdate()
        {
            updating++;
        }

        public void EndUpdate()
        {
            if (--updating == 0) Flush();
        }

        void Flush()
        {
            if (!changed) return;
            changed = false;
            OnChange?.Invoke();
        }
    }
}

namespace UIWidgets.Examples
{
    public class KeyValueListView : ListView
    {
        public ObservableList<KeyValuePair<string, string>> DataSource { get; } = new ObservableList<KeyValuePair<string, string>>();
    }
}
