/* Stand-in for the third-party drag-and-drop library (SET_DHTML / dd) that the workspace (content_myviews.aspx,
   code WebForm2.aspx.cs) calls; the library is not in the repository. Only what the portal calls: the option
   constants, SET_DHTML(...), dd.elements.<name> with x, y, w, h, moveTo, resizeTo, addChild, and dd.obj, with the
   page's hooks my_DragFunc() and my_DropFunc() called while and after an element is dragged.
   An argument of SET_DHTML is an element's name (id or name attribute) followed by options, e.g.
   'modNotes'+MAXOFFTOP+20; an argument without a name sets options for all. MAXOFF* limit how far an element may
   be dragged from its home (its place when the page set it up or last moved it by code). */
var CURSOR_MOVE = '|cursor=move', CURSOR_NW_RESIZE = '|cursor=nw-resize', TRANSPARENT = '|transparent',
	NO_DRAG = '|nodrag', MAXOFFTOP = '|maxofftop=', MAXOFFLEFT = '|maxoffleft=', MAXOFFRIGHT = '|maxoffright=',
	MAXOFFBOTTOM = '|maxoffbottom=';

var dd = { elements: {}, obj: null, z: 1000 };

function DDElement(name, node, opts) {
	this.name = name;
	this.div = node;
	this.opts = opts;
	this.children = [];
	var x = 0, y = 0;
	for (var n = node; n; n = n.offsetParent) { x += n.offsetLeft; y += n.offsetTop; }
	node.style.position = 'absolute';
	node.style.left = x + 'px';
	node.style.top = y + 'px';
	this.x = this.homeX = x;
	this.y = this.homeY = y;
	this.w = node.offsetWidth;
	this.h = node.offsetHeight;
	if (opts.cursor && !opts.nodrag) node.style.cursor = opts.cursor;
	node.style.visibility = 'visible';
}

DDElement.prototype.place = function (x, y) {
	var dx = x - this.x, dy = y - this.y;
	this.x = x;
	this.y = y;
	this.div.style.left = x + 'px';
	this.div.style.top = y + 'px';
	for (var i = 0; i < this.children.length; i++) {
		var c = this.children[i];
		c.homeX += dx;
		c.homeY += dy;
		c.place(c.x + dx, c.y + dy);
	}
};

DDElement.prototype.moveTo = function (x, y) {
	this.place(x, y);
	this.homeX = x;
	this.homeY = y;
};

DDElement.prototype.resizeTo = function (w, h) {
	this.w = w;
	this.h = h;
	this.div.style.width = w + 'px';
	this.div.style.height = h + 'px';
};

DDElement.prototype.addChild = function (name) {
	var c = dd.elements[name];
	if (c) this.children.push(c);
};

// a position limited to the element's MAXOFF* options around its home
DDElement.prototype.limit = function (x, y) {
	var o = this.opts;
	if (o.maxoffleft != null) x = Math.max(x, this.homeX - o.maxoffleft);
	if (o.maxoffright != null) x = Math.min(x, this.homeX + o.maxoffright);
	if (o.maxofftop != null) y = Math.max(y, this.homeY - o.maxofftop);
	if (o.maxoffbottom != null) y = Math.min(y, this.homeY + o.maxoffbottom);
	return [x, y];
};

function dd_parse(arg, into) {
	var parts = String(arg).split('|');
	for (var i = 1; i < parts.length; i++) {
		var kv = parts[i].split('=');
		into[kv[0]] = kv.length > 1 ? (isNaN(parseFloat(kv[1])) ? kv[1] : parseFloat(kv[1])) : true;
	}
	return parts[0];
}

function SET_DHTML() {
	var all = {};
	for (var i = 0; i < arguments.length; i++) {
		var opts = {};
		var name = dd_parse(arguments[i], opts);
		if (name == '') { dd_parse(arguments[i], all); continue; }
		var node = document.getElementById(name) || document.getElementsByName(name)[0];
		if (!node) continue;
		for (var k in all) if (!(k in opts)) opts[k] = all[k];
		dd.elements[name] = new DDElement(name, node, opts);
		node.addEventListener('mousedown', dd_start(dd.elements[name]));
	}
}

function dd_frames(events) {
	var f = document.getElementsByTagName('iframe');
	for (var i = 0; i < f.length; i++) f[i].style.pointerEvents = events;
}

function dd_start(el) {
	return function (e) {
		if (el.opts.nodrag || e.button != 0 || dd.obj) return;
		if (e.target.closest('a,input,select,textarea')) return;
		e.preventDefault();
		e.stopPropagation();
		dd.obj = el;
		el.div.style.zIndex = ++dd.z;
		for (var i = 0; i < el.children.length; i++) el.children[i].div.style.zIndex = ++dd.z;
		var sx = e.clientX - el.x, sy = e.clientY - el.y;
		dd_frames('none');
		function move(ev) {
			var p = el.limit(ev.clientX - sx, ev.clientY - sy);
			el.place(p[0], p[1]);
			if (window.my_DragFunc) my_DragFunc();
		}
		function drop() {
			document.removeEventListener('mousemove', move);
			document.removeEventListener('mouseup', drop);
			dd_frames('');
			if (window.my_DropFunc) my_DropFunc();
			dd.obj = null;
		}
		document.addEventListener('mousemove', move);
		document.addEventListener('mouseup', drop);
	};
}
