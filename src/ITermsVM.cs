/*
 * Contract for adding and removing term and tag boxes of a reference type.
 */
namespace EldaTro
{
public interface ITermsVM<T> where T : class
{
	void AddTerm(T termBox);
	void RemoveTerm(T termBox);
	void RemoveTag(T tagBox);
	void ModelToKeywords(bool scrollToTop);
	void ModelToTerms();
} // interface
} // ns
