/*
 * Builds a tree of selectable view models from a survey question and its children, constructing
 * each child recursively. Each node keeps its parent, its 1-based position among its siblings, and
 * a command that hands the node to a callback shared by the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Foundation.Annotations;
using Prism.Commands;
using Foundation.ServiceDiscovery.Configuration.Survey;

namespace ZenneBex.Executable.ViewModels
{
    public class BadRatingQuestionModel
    {
        private readonly string _code;
        private readonly QuestionType _type;
        private readonly IList<BadRatingQuestionModel> _children;

        private readonly BadRatingQuestionModel _parent;

        private int _index;

        private readonly string _title;

        private readonly ICommand _selectCommand;

        public BadRatingQuestionModel(Question question, BadRatingQuestionModel parent, Action<BadRatingQuestionModel> selectAction)
        {
            Check.NotNull(question, nameof(question));
            this._parent = parent;
            this._code = question.Code;
            this._type = question.Type;
            _title = question.Message;
            // Each child receives this node as parent and the same callback, so a selection
            // anywhere in the tree reaches one handler.
            this._children = GetChildren(question.Children).Select(x => new BadRatingQuestionModel(x, this,selectAction)).ToList();

           
            // Numbers children from 1, so three children get Index 1, 2 and 3.
            for (var i = 1; i < this.Children.Count + 1; i++)
                this.Children[i - 1].Index = i;

            _selectCommand = new DelegateCommand(() => selectAction(this));
        }

        private static IEnumerable<Question> GetChildren(IReadOnlyCollection<Question> d)
        {
            // Category entries are dropped only when there are several children: a category plus
            // one other keeps just the other, while a lone category stays.
            if(d.Any(x => x.Type == QuestionType.Category) && d.Count > 1)
            {
                return d.Where(x => x.Type != QuestionType.Category);
            }
            return d;
        }

        public string Code => _code;
        public QuestionType Type => _type;

        public IList<BadRatingQuestionModel> Children => _children;

        public BadRatingQuestionModel Parent => _parent;

        public int Index
        {
            get => _index; 
            private set => _index = value;
        }

        public string Title => _title;

        public ICommand SelectCommand => _selectCommand;
    }
}
