using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scene.OptionMenu
{
	/// <summary>
	/// The name-tag list: the students in their list, which one has the focus, which filter the shoulder buttons
	/// change, and the info panel of one student. L and R step the filter that has the focus; cross goes back to
	/// the option menu.
	/// </summary>
	public class NameTagListMenu : MonoBehaviour
	{
		/// <summary>What the L and R shoulder buttons act on: the list itself or one of its filters.</summary>
		public enum NameTagForcusOn
		{
			List,
			Grade,
			Class,
		}

		/// <summary>The list's data classes.</summary>
		[Serializable]
		public class NameTagListClass
		{
			[Serializable]
			public class Student
			{
				public string name_ = "";
				public string profile_ = "";
				/// <summary>The student's value of each filter.</summary>
				public string grade_ = "";
				public string class_ = "";
			}
		}

		/// <summary>The filter state: what the shoulder buttons change.</summary>
		[Serializable]
		public class NameTagData
		{
			public NameTagForcusOn forcus_on_ = NameTagForcusOn.List;
			/// <summary>The value each filter lets through, by NameTagForcusOn; null, as on opening, lets every student through.</summary>
			[NonSerialized]
			public string[] filter_values_ = new string[3];

			public void SetForcusOn(NameTagForcusOn forcus_on)
			{
				forcus_on_ = forcus_on;
			}

			/// <summary>Steps the focused filter through every student (null) and the values the students have, in order, round and round.</summary>
			public void StepFilter(List<NameTagListClass.Student> students, int step)
			{
				List<string> values = new List<string> { null };
				values.AddRange(students.Select(s => (forcus_on_ == NameTagForcusOn.Grade) ? s.grade_ : s.class_).Distinct().OrderBy(v => v));
				int index = values.IndexOf(filter_values_[(int)forcus_on_]) + step + values.Count;
				filter_values_[(int)forcus_on_] = values[index % values.Count];
			}

			public bool Matches(NameTagListClass.Student student)
			{
				return (filter_values_[(int)NameTagForcusOn.Grade] ?? student.grade_) == student.grade_
					&& (filter_values_[(int)NameTagForcusOn.Class] ?? student.class_) == student.class_;
			}
		}

		/// <summary>The students, in order (the list holds those the filters let through), and the list index that has the focus.</summary>
		[Serializable]
		public class NameTagList
		{
			public List<NameTagListClass.Student> students_ = new List<NameTagListClass.Student>();
			[SerializeField]
			int current_forcus_list_index_;

			public int CurrentForcusListIndex
			{
				get { return current_forcus_list_index_; }
				set { current_forcus_list_index_ = value; }
			}
		}

		public NameTagData name_tag_data_ = new NameTagData();
		public NameTagList name_tag_list_ = new NameTagList();

		[SerializeField]
		tk2dTextMesh student_name_text_;
		[SerializeField]
		tk2dTextMesh student_profile_text_;

		void OnEnable()
		{
			DeviceInputController.OnButtonDown += OnVitaButtonDown;
		}

		void OnDisable()
		{
			DeviceInputController.OnButtonDown -= OnVitaButtonDown;
		}

		void OnVitaButtonDown(VitaButtonInput.ButtonFlag buttonFlag)
		{
			if (buttonFlag == VitaButtonInput.ButtonFlag.kCross) {
				Common.Instance().LoadLevel("OptionMenu");
			} else if (name_tag_data_.forcus_on_ != NameTagForcusOn.List && (buttonFlag == VitaButtonInput.ButtonFlag.kLeftShoulder || buttonFlag == VitaButtonInput.ButtonFlag.kRightShoulder)) {
				name_tag_data_.StepFilter(name_tag_list_.students_, (buttonFlag == VitaButtonInput.ButtonFlag.kLeftShoulder) ? -1 : 1);
			}
		}

		/// <summary>Shows the student at list index in the info panel; an index outside the list clears it.</summary>
		public void DisplayStudentInfo(int index)
		{
			List<NameTagListClass.Student> students = name_tag_list_.students_.FindAll(name_tag_data_.Matches);
			NameTagListClass.Student student = (index >= 0 && index < students.Count) ? students[index] : null;
			student_name_text_.text = (student != null) ? student.name_ : "";
			student_name_text_.Commit();
			student_profile_text_.text = (student != null) ? student.profile_ : "";
			student_profile_text_.Commit();
		}
	}
}
