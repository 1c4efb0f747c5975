// Stand-in for the engine's JavaScript runtime library (UnityScript.Lang): plain working replacement, written from the callers in src/.
using System;
using System.Collections;
using System.Reflection;
using Boo.Lang.Runtime;

namespace UnityScript.Lang {
	public class Array : CollectionBase {
		public Array() {
		}

		public Array(params object[] items) {
			foreach (object item in items) InnerList.Add(item);
		}

		public int length {
			get { return InnerList.Count; }
		}

		public object this[int index] {
			get { return InnerList[index]; }
			set { InnerList[index] = value; }
		}

		public void Add(object value) {
			InnerList.Add(value);
		}

		public int Push(object value) {
			InnerList.Add(value);
			return InnerList.Count;
		}

		public override string ToString() {
			string[] parts = new string[InnerList.Count];
			for (int i = 0; i < parts.Length; i++) parts[i] = InnerList[i] == null ? "" : InnerList[i].ToString();
			return string.Join(",", parts);
		}
	}

	public static class Extensions {
		public static int get_length(this System.Array a) {
			return a.Length;
		}
	}

	public static class UnityBuiltins {
		public static int parseInt(string value) {
			return int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public static class UnityRuntimeServices {
		public static object GetProperty(object target, string name) {
			if (name == "length") {
				if (target is System.Array) return ((System.Array)target).Length;
				if (target is string) return ((string)target).Length;
			}
			return RuntimeServices.GetProperty(target, name);
		}

		// A late-bound call; a coroutine method called on a script is started on that script, as in UnityScript.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType) {
			object result = RuntimeServices.Invoke(target, name, args);
			if (result is IEnumerator && !(target is Type) && scriptBaseType.IsInstanceOfType(target)) {
				MethodInfo start = scriptBaseType.GetMethod("StartCoroutine_Auto", new Type[] { typeof(IEnumerator) });
				if (start != null) return start.Invoke(target, new object[] { result });
			}
			return result;
		}

		public static IEnumerator GetEnumerator(object obj) {
			IList list = obj as IList;
			if (list != null) return new ListUpdateableEnumerator(list);
			return RuntimeServices.GetEnumerable(obj).GetEnumerator();
		}

		// Writes a changed loop variable back into the list being walked.
		public static void Update(IEnumerator e, object newValue) {
			ListUpdateableEnumerator l = e as ListUpdateableEnumerator;
			if (l != null) l.Update(newValue);
		}

		public static void PropagateValueTypeChanges(ValueTypeChange[] changes) {
			foreach (ValueTypeChange change in changes) {
				if (!(change.Value is ValueType)) break;
				if (!change.Propagate()) break;
			}
		}

		public abstract class ValueTypeChange {
			public object Target;
			public object Value;

			protected ValueTypeChange(object target, object value) {
				Target = target;
				Value = value;
			}

			public abstract bool Propagate();
		}

		public class MemberValueTypeChange : ValueTypeChange {
			public string Member;

			public MemberValueTypeChange(object target, string member, object value) : base(target, value) {
				Member = member;
			}

			public override bool Propagate() {
				try {
					RuntimeServices.SetProperty(Target, Member, Value);
				} catch (MissingMemberException) {
					return false;
				}
				return true;
			}
		}

		public class SliceValueTypeChange : ValueTypeChange {
			public object Index;

			public SliceValueTypeChange(object target, object index, object value) : base(target, value) {
				Index = index;
			}

			public override bool Propagate() {
				try {
					RuntimeServices.SetSlice(Target, string.Empty, new object[] { Index, Value });
				} catch (MissingMemberException) {
					return false;
				}
				return true;
			}
		}

		class ListUpdateableEnumerator : IEnumerator {
			IList list;
			int index = -1;

			public ListUpdateableEnumerator(IList list) {
				this.list = list;
			}

			public object Current {
				get { return list[index]; }
			}

			public bool MoveNext() {
				return ++index < list.Count;
			}

			public void Reset() {
				index = -1;
			}

			public void Update(object newValue) {
				if (!object.Equals(list[index], newValue)) list[index] = newValue;
			}
		}
	}
}
