/*
================
QualityLevelSetting
The engine's quality levels, as numbered in the project's quality settings.
================
*/
public enum QualityLevelSetting
{
	Fastest,
	Fast,
	Simple,
	Good,
	Beautiful,
	Fantastic,
	Low = Fast,
	Medium = Good,
	High = Fantastic
}
