/*
 * Shared store contract for XactModel types: all models, the enabled subset, lookup by id, save,
 * delete and reload.
 */
using System.Collections.ObjectModel;
using Xact.Models;

namespace Xact.Services
{
	public interface IXactService<T> where T : XactModel
	{
		public ObservableCollection<T> Models { get; }
		public ObservableCollection<T> EnabledModels { get; }
		T Get(string id);
		void Save(T model);
		void Delete(T model);
		void Reload(T model);
	}
}
