/*
 * Parses text conditions and assignments into an expression tree and evaluates them as integers,
 * reading and writing game data through Adapter. Parse builds a Conditions node that splits on
 * logical operators. Condition then handles parentheses, comparisons, additive and multiplicative
 * operators, and the leaves become Assignment, ComplexLiteral, Literal or Constant nodes. Evaluate
 * walks the tree recursively, and zero means false. Parsed trees are cached by their source text,
 * so callers that parse the same string share one tree instance.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace MimeDex.EventSystem
{
  public static class ConditionParser
  {
    public class Error : Exception
    {
      public readonly string message;

      public Error(string message) : base(message)
      {
        this.message = message;
      }
    }

    public class RuntimeError : Error
    {
      public RuntimeError(string message) : base(message) {}
    }

    public class ParseError : Error
    {
      public ParseError(string message) : base(message) {}
    }

    public interface IEvaluable
    {
      int Evaluate();
    }

    /// <summary>
    /// Every node trims its source text when built and keeps it for ToString and error messages.
    /// Assign throws unless a subclass can write to a stored value.
    /// </summary>
    public abstract class Expression : IEvaluable
    {
      protected string value;

      protected Expression(string value)
      {
        this.value = value.Trim();
      }

      public override string ToString()
      {
        return this.value;
      }

      /// <summary>
      /// Matches on the exact runtime type, so asking for a base type does not return its
      /// subclasses.
      /// </summary>
      public abstract T[] FindByType<T>() where T : Expression;

      public virtual int Assign(int newValue)
      {
        throw new RuntimeError("Can't assign a complex expression {0}".FormatWith(this.value));
      }

      public abstract int Evaluate();
    }

    [Serializable]
    public abstract class ThreeExpression : Expression
    {
      protected Expression Left;
      protected Operator Center;
      protected Expression Right;

      protected ThreeExpression(string value) : base(value) {}

      /// <summary>
      /// Returns this node alone when it matches, otherwise the matches from both sides. Union
      /// drops repeated entries, and Right is null when no operator was found.
      /// </summary>
      public override T[] FindByType<T>()
      {
        if (this.GetType() == typeof(T)) return new T[] { this as T };
        var leftFilter = this.Left.FindByType<T>();
        if (this.Right != null)
        {
          var rightFilter = this.Right.FindByType<T>();
          return leftFilter.Union(rightFilter).ToArray();
        }
        return leftFilter;
      }

      /// <summary>
      /// With no operator the node only wraps Left and passes its value through.
      /// </summary>
      public override int Evaluate()
      {
        if (this.Center != null) return this.Center.Apply(this.Left, this.Right);
        return this.Left.Evaluate();
      }
    }

    public class Conditions : ThreeExpression
    {
      /// <summary>
      /// Splits at the first logical operator, where the left operand must be one whitespace-free
      /// token or a parenthesized group. The remainder is parsed recursively, so "a &amp;&amp; b ||
      /// c" becomes a &amp;&amp; (b || c). Text with no logical operator becomes a single
      /// Condition.
      /// </summary>
      public Conditions(string value, bool strict = false) : base(value)
      {
        // Pass 0 for && || and and or
        var conditionsMatch = Regex.Match(value, @"^([^\s\(\)]+?|\(.+?\))[ ]*(&&|\|\|| and | or )[ ]*");
        if (conditionsMatch.Success == true)
        {
          this.Left = new Conditions(conditionsMatch.Groups[1].Value, strict);
          this.Center = new Operator(conditionsMatch.Groups[2].Value);
          this.Right = new Conditions(value.Substring(conditionsMatch.Index + conditionsMatch.Length), strict);
        }
        else
        {
          this.Left = new Condition(value, strict);
        }
      }
    }

    public class Condition : ThreeExpression
    {
      public Condition(string value, bool strict = false) : base(value)
      {
        // Parentheses skip
        if (value.IsNullOrEmpty()) this.Left = new ComplexLiteral(value);
        else
        {
          // The balancing-group pattern matches only text enclosed as a whole by one matched pair
          // of parentheses, such as "(a||b)" but not "(a)+(b)". The inner text is reparsed as
          // Conditions.
          var nested = Regex.Match(value, @"^\((?>[^()]+|\((?<d>)|\)(?<-d>))*(?(d)(?!))\)$");
          if (nested.Success)
          {
            var nestedConditions = value.Substring(1, value.Length - 2);
            this.Left = new Conditions(nestedConditions);
          }
          else
          {
            // pass 1 for comparison operators
            var operatorMatch = Regex.Match(value, @"==|!=|>=|<=|>|<");
            // The leftmost comparison operator splits the text, and alternation order makes "<="
            // win over "<" at the same spot. A match at index 0 is ignored. The right side is
            // reparsed, so "a<b<c" nests as a < (b<c). In non-strict mode the left side is an
            // Assignment and may write before comparing.
            if (operatorMatch.Success == true && operatorMatch.Index != 0)
            {
              this.Left = strict ? new ComplexLiteral(value.Substring(0, operatorMatch.Index)) : new Assignment(value.Substring(0, operatorMatch.Index));
              this.Center = new Operator(value.Substring(operatorMatch.Index, operatorMatch.Length));
              this.Right = new Condition(value.Substring(operatorMatch.Index + operatorMatch.Length), strict);
            }
            else
            {
              // Pass 2 for addition and substraction
              operatorMatch = Regex.Match(value.Substring(1), "(?<![-+*/])[+-](?![^(]*\\))", RegexOptions.RightToLeft);
              // The search skips the first character so that a leading sign stays unary, which is
              // why every index gets +1. RightToLeft picks the last + or - that is not followed by
              // ")" before any "(", so "10-3-2" splits into "10-3" and "2", giving 5. The
              // lookbehind rejects a sign that follows another operator, as in "4*-2".
              if (operatorMatch.Success == true)
              {
                this.Left = new Condition(value.Substring(0, operatorMatch.Index + 1));
                this.Center = new Operator(value.Substring(operatorMatch.Index + 1, operatorMatch.Length));
                this.Right = new Condition(value.Substring(operatorMatch.Index + 1 + operatorMatch.Length));
              }
              else
              {
                // Pass 3 for multiplication and division
                operatorMatch = Regex.Match(value, @"[*/](?![^(]*\))", RegexOptions.RightToLeft);
                // Uses the same right-to-left split for * and /, so "8/4/2" is (8/4)/2 = 1.
                // Because this pass runs only when no additive operator was found, * and / bind
                // tighter than + and -.
                if (operatorMatch.Success == true)
                {
                  this.Left = new Condition(value.Substring(0, operatorMatch.Index));
                  this.Center = new Operator(value.Substring(operatorMatch.Index, operatorMatch.Length));
                  this.Right = new Condition(value.Substring(operatorMatch.Index + operatorMatch.Length));
                }
                else this.Left = strict ? new ComplexLiteral(value) : new Assignment(value);
              }
            }
          }
        }
      }
    }

    public class Assignment : ThreeExpression
    {
      public Assignment(string value, bool strict = false) : base(value)
      {
        // Splits at the first assignment operator, and alternation order lets "+=" win over "=" at
        // the same position. The target becomes a Literal, and the value is parsed strictly so
        // that its operands are read-only.
        var operatorMatch = Regex.Match(value, @"\+=|-=|\*=|\/=|%=|=");
        if (operatorMatch.Success == true)
        {
          this.Left = new Literal(value.Substring(0, operatorMatch.Index));
          this.Center = new Operator(value.Substring(operatorMatch.Index, operatorMatch.Length));
          this.Right = new Conditions(value.Substring(operatorMatch.Index + operatorMatch.Length), true);
        }
        else
        {
          // Strict parsing, as ParseAssignment uses, requires an operator. Otherwise the text
          // becomes a read-only value.
          if (strict == true) throw new ParseError("Could not find an assignment operator in {0}".FormatWith(value));
          this.Left = new ComplexLiteral(value);
        }
      }
    }

    public class Operator
    {
      private readonly string value;

      public Operator(string value)
      {
        this.value = value;
      }

      /// <summary>
      /// Logical operators short-circuit and return an operand rather than 1: 2 &amp;&amp; 5 yields
      /// 5 and 0 || 3 yields 3. Comparisons yield 1 or 0. Arithmetic is on int, so / truncates and
      /// division by zero throws. Compound operators read the left side, combine it and write the
      /// result back through Assign, returning what Assign returns.
      /// </summary>
      public int Apply(Expression left, Expression right)
      {
        switch (this.value)
        {
          case " and ":
          case "&&":
            var innerLeft = left.Evaluate();
            if (innerLeft == 0) return 0;
            var innerRight = right.Evaluate();
            if (innerRight == 0) return 0;
            return innerRight;
          case " or ":
          case "||":
            innerLeft = left.Evaluate();
            if (innerLeft != 0) return innerLeft;
            innerRight = right.Evaluate();
            if (innerRight != 0) return innerRight;
            return 0;
          case "==":
            return left.Evaluate() == right.Evaluate() ? 1 : 0;
          case "!=":
            return left.Evaluate() == right.Evaluate() ? 0 : 1;
          case ">=":
            return left.Evaluate() < right.Evaluate() ? 0 : 1;
          case "<=":
            return left.Evaluate() > right.Evaluate() ? 0 : 1;
          case ">":
            return left.Evaluate() <= right.Evaluate() ? 0 : 1;
          case "<":
            return left.Evaluate() >= right.Evaluate() ? 0 : 1;
          case "+":
            return left.Evaluate() + right.Evaluate();
          case "-":
            return left.Evaluate() - right.Evaluate();
          case "*":
            return left.Evaluate() * right.Evaluate();
          case "/":
            return left.Evaluate() / right.Evaluate();
          case "+=":
            return left.Assign(left.Evaluate() + right.Evaluate());
          case "-=":
            return left.Assign(left.Evaluate() - right.Evaluate());
          case "%=":
            return left.Assign(left.Evaluate().DivMod(right.Evaluate()));
          case "*=":
            return left.Assign(left.Evaluate() * right.Evaluate());
          case "/=":
            return left.Assign(left.Evaluate() / right.Evaluate());
          case "=":
            return left.Assign(right.Evaluate());
        }

        throw new RuntimeError("Invalid Operator \"{0}\"".FormatWith(this.value));
      }

      public override string ToString()
      {
        return this.value;
      }
    }

    public abstract class NestedMember : Expression
    {
      public Expression child;

      protected NestedMember(string value) : base(value) {}

      public override T[] FindByType<T>()
      {
        if (this.GetType() == typeof(T)) return new T[] { this as T };
        return this.child.FindByType<T>();
      }
    }

    public class UnaryOperator
    {
      private readonly string value;

      public UnaryOperator(string op)
      {
        this.value = op;
      }

      /// <summary>
      /// For "!", a zero operand gives 1 and every other value reaches the final return 0. "-"
      /// negates and "+" passes the value through.
      /// </summary>
      public int Apply(Expression expression)
      {
        switch (this.value)
        {
          case "!":
            if (expression.Evaluate() == 0) return 1;
            break;
          case "+":
            return expression.Evaluate();
          case "-":
            return -1 * expression.Evaluate();
          default:
            throw new RuntimeError("Invalid Operator \"{0}\"".FormatWith(this.value));
        }
        return 0;
      }

      public override string ToString()
      {
        return this.value;
      }
    }

    public class ComplexLiteral : NestedMember
    {
      public UnaryOperator unary;

      public ComplexLiteral(string value) : base(value)
      {
        // Any "!", "-" or "+" in the text becomes the unary operator, and everything after the
        // first character is parsed as a Literal. With a unary operator present, Assign refuses to
        // write.
        var unaryMatch = Regex.Match(value, "\\!|-|\\+");
        if (unaryMatch.Success == true)
        {
          this.unary = new UnaryOperator(unaryMatch.Value);
          this.child = new Literal(value.Substring(1));
        }
        else this.child = new Literal(value);
      }

      public override int Assign(int newValue)
      {
        if (this.unary != null) return base.Assign(newValue);
        return this.child.Assign(newValue);
      }

      public override int Evaluate()
      {
        if (this.unary != null) return this.unary.Apply(this.child);
        return this.child.Evaluate();
      }
    }

    public class Literal : NestedMember
    {
      public string literalId;

      /// <summary>
      /// Handles three cases. Key[index] is a database lookup whose index is parsed recursively, so
      /// "K[K[2]]" reads K at the value stored in K[2]. A named constant from
      /// DatabaseOptions.Constants is replaced by its mapped text. Anything else becomes a numeric
      /// Constant.
      /// </summary>
      public Literal(string value) : base(value)
      {
        var normalizedValue = value.Trim();
        var result = Regex.Match(normalizedValue, DatabaseLiteralRegex);

        if (result.Success == true)
        {
          this.literalId = result.Groups[1].Value;
          this.child = new Literal(result.Groups[2].Value);
        }
        // Test constants
        else if (DatabaseOptions.Constants.ContainsKey(normalizedValue))
        {
          this.child = new Literal(DatabaseOptions.Constants[normalizedValue]);
        }
        else
        {
          this.child = new Constant(value);
        }
      }

      /// <summary>
      /// Only a database lookup reports itself. A plain wrapper around a constant passes the search
      /// on to its child.
      /// </summary>
      public override T[] FindByType<T>()
      {
        if (this.literalId == null)
          return this.child.FindByType<T>();
        if (this.GetType() == typeof(T))
          return new T[] { this as T };
        return this.child.FindByType<T>();
      }

      /// <summary>
      /// Evaluates the index first and stores through Adapter. An unknown key raises RuntimeError
      /// before Adapter.Set is reached, and Evaluate checks the same way before Adapter.Get.
      /// </summary>
      public override int Assign(int newValue)
      {
        if (this.literalId == null)
          return this.child.Assign(newValue);

        if (Adapter.Has(this.literalId) == false)
          throw new RuntimeError("Invalid literal {0} in {1}".FormatWith(this.literalId, this.value));

        Adapter.Set(this.literalId, this.child.Evaluate(), newValue);
        return newValue;
      }

      public override int Evaluate()
      {
        if (this.literalId == null)
          return this.child.Evaluate();

        if (Adapter.Has(this.literalId) == false)
          throw new RuntimeError("Invalid literal {0} in {1}".FormatWith(this.literalId, this.value));

        return Adapter.Get(this.literalId, this.child.Evaluate());
      }
    }

    public class Constant : Expression
    {
      public Constant(string value) : base(value)
      {
        int intValue;
        // Validation happens while the tree is built, so a name that is neither a key nor a
        // constant fails at parse time rather than at evaluation.
        if (!int.TryParse(this.value, out intValue))
          throw new ParseError("Non numeric constants are not allowed in \"{0}\"".FormatWith(value));
      }

      public override T[] FindByType<T>()
      {
        if (this.GetType() == typeof(T)) return new T[] { this as T };
        return new T[0];
      }

      public override int Evaluate()
      {
        return this.value.ToInteger();
      }
    }

    // used to cache execution and prevent garbage collection
    private static readonly IExpressionCache Cache = new ExpressionCache();
    /// <summary>
    /// Rebuilt from DatabaseOptions.Keys on every access: keys A and B give ^(A|B)\[(.*)\]$. The
    /// greedy (.*) captures everything between the first "[" and the final "]".
    /// </summary>
    public static string DatabaseLiteralRegex
    {
      get { return "^({0})\\[(.*)\\]$".FormatWith(string.Join("|", DatabaseOptions.Keys)); }
    }

    // wrapper for database specific transactions
    public static IDataAdapter Adapter = new GameDataAdapter();

    /// <summary>
    /// A cache hit returns the stored tree instance. A ParseError escapes before the store, so
    /// failed text is never cached.
    /// </summary>
    public static Expression Parse(string expression, bool strict = false)
    {
      var cached = Cache[expression];
      if (cached != null) return cached;
      return Cache[expression] = new Conditions(expression, strict);
    }

    /// <summary>
    /// Not cached. Builds a fresh strict Assignment, which throws ParseError when no assignment
    /// operator is present.
    /// </summary>
    public static Expression ParseAssignment(string expression)
    {
      return new Assignment(expression, true);
    }

    /// <summary>
    /// Only positive results count as true, so -1 is false here even though &amp;&amp; and || treat
    /// it as nonzero.
    /// </summary>
    public static bool ParseExpression(string expression, bool strict = false)
    {
      return Parse(expression, strict).Evaluate() > 0;
    }
  }
}
