-- Basic knowledge entries, in list order. The n-th entry is unlocked by the system data's
-- basic_knowledge_flags[n - 1]; text is shown when an unlocked entry is opened.

Database.BasicKnowledge = {
	{ title = "The Old House", text = "The house on the hill has stood empty for years." },
	{ title = "The Caretaker", text = "He kept the keys to every room but one." },
	{ title = "The Locked Room", text = "No one has opened it since the fire." },
}
