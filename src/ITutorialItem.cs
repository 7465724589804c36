public interface ITutorialItem
{
	void Init();

	string GetName();

	bool BeginTrigger();

	bool EndTrigger();

	string GetNextStage();
}
